# Stand-in, not the real thing: plays the Windows servers that AlteLix's report scripts ask over CIM,
# and drive C: of the machine that runs AlteLix. It has no answers of its own: only what its caller gave.
$servers = @{}

# Gives server $ComputerName these instances of class $ClassName, each a hashtable of WMI property names.
function Add-StubInstance([string]$ComputerName, [string]$ClassName, [hashtable[]]$Property) {
    if (-not $servers.ContainsKey($ComputerName)) { $servers[$ComputerName] = @{} }
    $servers[$ComputerName][$ClassName] = @($Property | ForEach-Object { [pscustomobject]$_ })
}

# Maps drive C: to $Folder, so that C:\temp\... lands there.
function Set-StubDrive([string]$Folder) {
    New-PSDrive -Name C -PSProvider FileSystem -Root $Folder -Scope Global | Out-Null
}

function Get-CimInstance {
    [CmdletBinding()]
    param([Parameter(Mandatory)][string]$ClassName, [Parameter(Mandatory)][string]$ComputerName)
    if (-not $servers.ContainsKey($ComputerName)) {
        Write-Error -Category ConnectionError "WinRM cannot complete the operation: $ComputerName cannot be reached."
        return
    }
    $servers[$ComputerName][$ClassName]
}
