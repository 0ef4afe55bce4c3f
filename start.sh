#!/usr/bin/env bash
# Builds the program and starts it under Mono: on $DISPLAY where one is set, else under Xvfb.
# Arguments (such as /start) are handed to the program.
set -e
cd "$(dirname "$0")"
dotnet build src -v q -nologo
export MONO_IOMAP=all MONO_EVENTLOG_TYPE=local:/tmp/lorvoria-eventlog
if [ -n "$DISPLAY" ]; then
	mono src/bin/Debug/net48/LorvoRia.exe "$@"
else
	xvfb-run -a mono src/bin/Debug/net48/LorvoRia.exe "$@"
fi
