param($ComputerList)
# Operating system and hardware, one row a server, to C:\temp\serverinfo.csv
New-Item -ItemType Directory -Force C:\temp | Out-Null
$rows = foreach ($server in $ComputerList) {
    try {
        $os = Get-CimInstance -ClassName Win32_OperatingSystem -ComputerName $server -ErrorAction Stop
        $cs = Get-CimInstance -ClassName Win32_ComputerSystem -ComputerName $server -ErrorAction Stop
        [pscustomobject]@{Server=$server; Caption=$os.Caption; Version=$os.Version; Manufacturer=$cs.Manufacturer;
            Model=$cs.Model; MemoryGB=[math]::Round($cs.TotalPhysicalMemory / 1GB, 1)}
    } catch {
        [pscustomobject]@{Server=$server; Caption='not reachable'; Version=''; Manufacturer=''; Model=''; MemoryGB=''}
    }
}
$rows | Export-Csv -NoTypeInformation C:\temp\serverinfo.csv
