#!/bin/bash
# Starts the built web service stand-in in the background and waits until it answers.
# Usage: start.sh [port] [data folder]   (defaults: 8731, the data folder beside this script)
# Prints the host's process id; the log goes to ${TMPDIR:-/tmp}/webservice-<port>.log.
# Build first with: dotnet build stubs/WebService/WebService.csproj
here="$(cd "$(dirname "$0")" && pwd)"
port="${1:-8731}"
data="${2:-$here/data}"
log="${TMPDIR:-/tmp}/webservice-$port.log"

nohup mono "$here/bin/WebServiceHost.exe" "$port" "$data" >"$log" 2>&1 &
pid=$!

for i in $(seq 1 60); do
	if ! kill -0 "$pid" 2>/dev/null; then
		echo "web service stopped, see $log" >&2
		exit 1
	fi
	if { exec 3<>"/dev/tcp/127.0.0.1/$port"; } 2>/dev/null; then
		printf 'GET /Service.asmx?wsdl HTTP/1.0\r\nHost: 127.0.0.1\r\n\r\n' >&3
		read -r -t 10 status <&3
		exec 3<&- 3>&-
		case "$status" in
			*" 200 "*) echo "$pid"; exit 0 ;;
		esac
	fi
	sleep 0.5
done
echo "web service did not answer on port $port, see $log" >&2
kill "$pid"
exit 1
