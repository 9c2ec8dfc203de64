#!/usr/bin/env bash
# Builds the Windows DLL stand-ins into stubs/lib/<Name>.dll.so, the names under which .NET on
# Linux finds a DllImport of <Name>.dll through LD_LIBRARY_PATH.
set -euo pipefail
cd "$(dirname "$0")"
mkdir -p lib
for name in user32 Wldp kernel32; do
	gcc -shared -fPIC -O2 -Wall -o "lib/$name.dll.so" "$name.c"
done
