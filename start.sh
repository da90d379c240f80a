#!/usr/bin/env bash
# Builds and starts the app, after the server stand-in (started in the background unless it already answers);
# the app reads its commands from standard input.
set -e
cd "$(dirname "$0")"
dotnet build -v q --nologo stubs/Server >&2
dotnet build -v q --nologo 002_IXTADORIxneLioiOS >&2
if ! (exec 3<>/dev/tcp/127.0.0.1/5080) 2>/dev/null; then
	dotnet stubs/Server/bin/Debug/net10.0/Server.dll >/dev/null 2>&1 &
	until (exec 3<>/dev/tcp/127.0.0.1/5080) 2>/dev/null; do sleep 0.2; done
fi
exec dotnet 002_IXTADORIxneLioiOS/bin/Debug/net10.0/IXTADORIxneLioiOS.dll
