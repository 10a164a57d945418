#!/usr/bin/env bash
# Example: opens SyteNex's licence manager under Mono against the licence server stand-in,
# which refuses every login and licence: Login -> any mail and password -> "Credenziali errate".
# With a DISPLAY the window opens there and the example ends when it is closed (Ok); without one it runs
# on an Xvfb display for EXAMPLE_SECONDS (default 10) and, with SCREENSHOT=file.png, saves a picture of it.
# The server address is the setting SYTENEX_LICENSE_SERVER (default http://127.0.0.1:47123/).
set -euo pipefail
here="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"

packages=(mono-runtime libmono-system-windows-forms4.0-cil libmono-system-net-http4.0-cil libgdiplus)
[ -n "${DISPLAY:-}" ] || packages+=(xvfb)
[ -z "${SCREENSHOT:-}" ] || packages+=(x11-apps netpbm)
missing=()
for p in "${packages[@]}"; do
  dpkg-query -W -f='${Status}' "$p" 2>/dev/null | grep -q "install ok installed" || missing+=("$p")
done
if ((${#missing[@]})); then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq --no-install-recommends "${missing[@]}" >/dev/null
fi

dotnet build "$here/LicenseServer.csproj" -nologo -v q -clp:ErrorsOnly
dotnet build "$here/Example/OpenLicenseManager.csproj" -nologo -v q -clp:ErrorsOnly

mono "$here/bin/Debug/net48/LicenseServer.exe" &
server=$!
xvfb=
trap 'kill $server ${xvfb:+$xvfb} 2>/dev/null || true' EXIT
sleep 1

manager="$here/Example/bin/Debug/net48/OpenLicenseManager.exe"
if [ -n "${DISPLAY:-}" ]; then
  mono "$manager"
else
  display=:$((90 + RANDOM % 100))
  Xvfb "$display" -screen 0 1024x768x24 -nolisten tcp >/dev/null 2>&1 &
  xvfb=$!
  sleep 1
  DISPLAY=$display mono "$manager" &
  app=$!
  sleep "${EXAMPLE_SECONDS:-10}"
  if [ -n "${SCREENSHOT:-}" ]; then
    DISPLAY=$display xwd -root -silent | xwdtopnm 2>/dev/null | pnmtopng > "$SCREENSHOT"
    echo "screenshot: $SCREENSHOT"
  fi
  kill $app 2>/dev/null || true
fi
