#!/usr/bin/env bash
# Builds everything, starts the servers stand-in on 127.0.0.1:8089 and the host on a logbook file.
set -e
cd "$(dirname "$0")"
dotnet build FitnessLogbook.slnx -v q -nologo
mono stubs/Servers/bin/Debug/Servers.exe 8089 &
servers=$!
trap 'kill $servers' EXIT
MONO_IOMAP=all mono stubs/Host/bin/Debug/Host.exe "${1:-examples/sample-logbook.xml}"
