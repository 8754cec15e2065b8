param($ComputerList)
# Automatic services that are not running, one table row each, to c:\temp\RunningService.htm
New-Item -ItemType Directory -Force C:\temp | Out-Null
$rows = foreach ($server in $ComputerList) {
    try {
        Get-CimInstance -ClassName Win32_Service -ComputerName $server -ErrorAction Stop |
            Where-Object { $_.StartMode -eq 'Auto' -and $_.State -ne 'Running' } |
            Select-Object @{n='Server';e={$server}}, Name, DisplayName, State
    } catch {
        [pscustomobject]@{Server=$server; Name=''; DisplayName=''; State='not reachable'}
    }
}
$rows | ConvertTo-Html -Title 'Automatic Services Not Running' | Out-File c:\temp\RunningService.htm
