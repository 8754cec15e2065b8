param($ComputerList)
# Last boot time and uptime, one line a server, to c:\temp\ServerUptime.txt
New-Item -ItemType Directory -Force C:\temp | Out-Null
$lines = foreach ($server in $ComputerList) {
    try {
        $boot = (Get-CimInstance -ClassName Win32_OperatingSystem -ComputerName $server -ErrorAction Stop).LastBootUpTime
        $up = (Get-Date) - $boot
        "$server  Last boot: $boot  Uptime: $($up.Days) days $($up.Hours) hours $($up.Minutes) minutes"
    } catch {
        "$server  not reachable"
    }
}
$lines | Out-File c:\temp\ServerUptime.txt
