#!/usr/bin/env bash
# Builds the C stand-ins of the native DLLs: every stubs/<name>/<name>.c becomes the shared object
# stubs/bin/native/<name>.dll, the exact name the DllImport gives (.NET on Linux loads that name). The build of ParatiePlus
# copies them beside its output, and so beside the tests'. Installs Debian's gcc when it is missing.
# On Windows (x64, MinGW-w64): gcc -shared -O2 -o stubs\bin\native\<name>.dll stubs\<name>\<name>.c
set -euo pipefail
here="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
if ! command -v gcc >/dev/null; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq --no-install-recommends gcc libc6-dev >/dev/null
fi
mkdir -p "$here/bin/native"
for src in "$here"/*/*.c; do
  [ -e "$src" ] || continue
  name="$(basename "$src" .c)"
  [ "$(basename "$(dirname "$src")")" = "$name" ] || continue
  gcc -shared -fPIC -O2 -I"$here" -o "$here/bin/native/$name.dll" "$src" -lm
done
