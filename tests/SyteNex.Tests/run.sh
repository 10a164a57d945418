#!/usr/bin/env bash
# Tests of the licence manager SyteNex: builds them for net48 and runs them under Mono
# (WinForms through libgdiplus, on an Xvfb display; Mono emulates the registry in ~/.mono/registry),
# against the refusing licence server stand-in (stubs/LicenseServer). Installs what is missing first.
# Exits non-zero when the build or a test fails.
set -euo pipefail
here="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
# Mono keeps its emulated registry under $HOME/.mono.
export HOME="${HOME:-$(getent passwd "$(id -u)" | cut -d: -f6)}"

# Debian's Mono: runtime, the facades (mono-devel) that xunit's net472 runner loads, WinForms, HttpClient,
# GDI+ for the forms, and Xvfb (with xauth for xvfb-run).
packages=(mono-runtime mono-devel libmono-system-windows-forms4.0-cil libmono-system-net-http4.0-cil libgdiplus xvfb xauth)
missing=()
for p in "${packages[@]}"; do
  dpkg-query -W -f='${Status}' "$p" 2>/dev/null | grep -q "install ok installed" || missing+=("$p")
done
if ((${#missing[@]})); then
  echo "installing: ${missing[*]}"
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq --no-install-recommends "${missing[@]}" >/dev/null
fi

dotnet build "$here/SyteNex.Tests.csproj" -nologo -v q -clp:ErrorsOnly
out="$here/bin/Debug/net48"
runner="$(cat "$out/xunit.console.path")"

log="$(mktemp)"
trap 'rm -f "$log"' EXIT
set +e
xvfb-run -a -s "-screen 0 1024x768x24" mono "$runner" "$out/SyteNex.Tests.dll" -noappdomain -parallel none -nologo 2>&1 | tee "$log"
rc=${PIPESTATUS[0]}
set -e

# The runner's summary "Total: T, Errors: E, Failed: F, Skipped: S" as a plain closing line.
if summary=$(grep -oE 'Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+' "$log" | tail -1) && [ -n "$summary" ]; then
  set -- $(echo "$summary" | grep -oE '[0-9]+')
  total=$1 errors=$2 failed=$3 skipped=$4
  echo "SyteNex.Tests: $((total - errors - failed - skipped)) passed, $((failed + errors)) failed, $skipped skipped"
  [ "$total" -gt 0 ] || rc=1
else
  echo "SyteNex.Tests: no test summary" >&2
  rc=1
fi
exit "$rc"
