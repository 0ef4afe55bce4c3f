#!/usr/bin/env bash
# Builds the program and the label service stand-in, starts the stand-in on 127.0.0.1:8731, then
# the program under Mono with its web service URL pointed at the stand-in: on $DISPLAY where one
# is set, else under Xvfb. Arguments (such as /start) are handed to the program.
set -e
cd "$(dirname "$0")"
dotnet build src -v q -nologo
dotnet build stubs/GlsLabelService -v q -nologo
sed -i 's|https://labelservice.gls-italy.com/ilswebservice.asmx|http://127.0.0.1:8731/ilswebservice.asmx|' src/bin/Debug/net48/LorvoRia.exe.config
export MONO_IOMAP=all MONO_EVENTLOG_TYPE=local:/tmp/lorvoria-eventlog
mono stubs/GlsLabelService/bin/Debug/net48/GlsLabelService.exe http://127.0.0.1:8731/ &
stub=$!
trap 'kill $stub' EXIT
if [ -n "$DISPLAY" ]; then
	mono src/bin/Debug/net48/LorvoRia.exe "$@"
else
	xvfb-run -a mono src/bin/Debug/net48/LorvoRia.exe "$@"
fi
