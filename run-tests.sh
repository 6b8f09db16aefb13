#!/usr/bin/env bash
# Builds the program, its tests and the stand-ins in stubs/, registers the signing tool stand-in in
# Mono's HKEY_CLASSES_ROOT, starts the platform stand-in, runs the tests under Xvfb and Mono, and
# stops both stand-ins when done.
set -euo pipefail
cd "$(dirname "$0")"
tool="$PWD/stubs/SigningTool/bin/Debug/net10.0/SigningTool"

dotnet build stubs/SigningTool -nologo -v q
dotnet build stubs/Platform -nologo -v q
csharp -e "Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(@\"CAShareDetectInstallTool\shell\open\command\").SetValue(\"\", \"$tool \\\"%1\\\"\");"

stop()
{
    pkill -f "stubs/Platform/bin/Debug/net10.0/Platform" || true
    pkill -f "CAShareDetectInstallTool://" || true
}
stop
trap stop EXIT
stubs/Platform/bin/Debug/net10.0/Platform &
for i in $(seq 50); do (echo > /dev/tcp/127.0.0.1/18561) 2>/dev/null && break; sleep 0.2; done

xvfb-run -a dotnet test tests/Security.Tests
