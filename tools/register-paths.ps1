# Writes the machine registry values the program reads at its start (ApplicationService, and CaverEngine for
# TemporaryBaseFolder) under HKLM\SOFTWARE\ParatiePlus\26: the install, data and default configuration folders
# are the build output of ParatiePlus, the four engine paths the folder of the stand-ins of the external programs.
# Run it once after the build, from an administrator PowerShell:
#   powershell -ExecutionPolicy Bypass -File tools\register-paths.ps1 [-Configuration Release]
param([string]$Configuration = "Debug")

$root = Split-Path -Parent $PSScriptRoot
$output = Join-Path $root "ParatiePlus\bin\$Configuration\net10.0-windows"
$engines = Join-Path $root "stubs\bin\engines"
$values = [ordered]@{
    InstallDir            = $output
    DataPath              = Join-Path $output "Data"
    DefaultUserConfigPath = Join-Path $output "Config"
    TemporaryBaseFolder   = Join-Path $env:ProgramData "ParatiePlus"
    ParatieEnginePath     = $engines
    SeepageEnginePath     = $engines
    CaverEnginePath       = $engines
    SteelWorldEnginePath  = $engines
}

$key = "HKLM:\SOFTWARE\ParatiePlus\26"
New-Item -Path $key -Force | Out-Null
foreach ($name in $values.Keys) {
    New-ItemProperty -Path $key -Name $name -Value $values[$name] -PropertyType String -Force | Out-Null
}
# The temporary folders the program works in: the engines' base folder and the one under the data folder.
New-Item -ItemType Directory -Force -Path $values.TemporaryBaseFolder, (Join-Path $values.DataPath "TemporaryFolder") | Out-Null
Get-ItemProperty -Path $key | Select-Object -Property @($values.Keys)
