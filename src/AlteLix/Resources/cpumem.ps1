param($ComputerList)
# CPU load and memory used in %, one line a server, to C:\temp\cpumem.txt
New-Item -ItemType Directory -Force C:\temp | Out-Null
$lines = foreach ($server in $ComputerList) {
    try {
        $cpu = Get-CimInstance -ClassName Win32_Processor -ComputerName $server -ErrorAction Stop |
            Measure-Object -Property LoadPercentage -Average
        $os = Get-CimInstance -ClassName Win32_OperatingSystem -ComputerName $server -ErrorAction Stop
        $mem = ($os.TotalVisibleMemorySize - $os.FreePhysicalMemory) * 100 / $os.TotalVisibleMemorySize
        "$server  CPU: $([math]::Round($cpu.Average, 1)) %  Memory used: $([math]::Round($mem, 1)) %"
    } catch {
        "$server  not reachable"
    }
}
$lines | Out-File C:\temp\cpumem.txt
