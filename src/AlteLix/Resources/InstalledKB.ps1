param($ComputerList, $ServiceName)
# KBs installed within the last $ServiceName days, one row each, to C:\temp\installedKB.csv
New-Item -ItemType Directory -Force C:\temp | Out-Null
$since = (Get-Date).Date.AddDays(-[int]$ServiceName)
$rows = foreach ($server in $ComputerList) {
    try {
        Get-CimInstance -ClassName Win32_QuickFixEngineering -ComputerName $server -ErrorAction Stop |
            Where-Object { $_.InstalledOn -and [datetime]$_.InstalledOn -ge $since } |
            Select-Object @{n='Server';e={$server}}, HotFixID, Description, InstalledOn
    } catch {
        [pscustomobject]@{Server=$server; HotFixID='not reachable'; Description=''; InstalledOn=''}
    }
}
$rows | Export-Csv -NoTypeInformation C:\temp\installedKB.csv
