#!/bin/sh
# Builds Win500Client and starts it under Xvfb on the Pocket PC's 240x320 screen, full screen
# as on the handheld, with the scanner server's stand-in (stubs/ScannerServer) on the port of
# AppConfig.xml. The display's name is printed; see README.md.
set -e
cd "$(dirname "$0")"
dotnet build -v q --nologo Win500Client.slnx
cd src/Win500Client/bin/Debug/net48
port=$(sed -n 's/.*key="ServerPort" value="\([0-9]*\)".*/\1/p' AppConfig.xml)
mono ../../../../../stubs/ScannerServer/bin/Debug/net48/ScannerServer.exe "$port" \
  "  SCANNER STAND" "  IN  STANDBY" "" "" &
server=$!
trap 'kill $server' EXIT
MONO_IOMAP=all xvfb-run -a -s "-screen 0 240x320x24" sh -c \
  'echo "display $DISPLAY $XAUTHORITY"; matchbox-window-manager -use_titlebar no & exec mono Win500Client.exe'
