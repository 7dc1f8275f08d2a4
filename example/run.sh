#!/usr/bin/env bash
# Builds the game, starts the backbone stand-in, runs the example against it with the commands on
# standard input, and stops the backbone at the end.
# Usage: example/run.sh [--port N] [--data FILE] [example options: --graph PATH --prefs PATH --web --applink URL]
#   --port N     the backbone's port (default: a free one)
#   --data FILE  the backbone's data file (default: stubs/Backbone/data.json)
# The build goes to $ARTIFACTS (default: artifacts/ in the repository).
set -euo pipefail
root="$(cd "$(dirname "$0")/.." && pwd)"
port=0
backbone=()
while [ $# -gt 0 ]; do
    case "$1" in
        --port) port="$2"; shift 2 ;;
        --data) backbone+=(--data "$(realpath "$2")"); shift 2 ;;
        *) break ;;
    esac
done

art="${ARTIFACTS:-$root/artifacts}"
for project in stubs/Backbone/Backbone.csproj example/Example.csproj; do
    out=$(dotnet build "$root/$project" --artifacts-path "$art" -nologo -v q 2>&1) || { echo "$out" >&2; exit 1; }
done

log=$(mktemp)
dotnet "$art/bin/Backbone/debug/Backbone.dll" --port "$port" "${backbone[@]}" >"$log" 2>&1 &
server=$!
tailer=
trap 'kill $server $tailer 2>/dev/null; rm -f "$log"' EXIT
for _ in $(seq 100); do
    grep -q "listening on" "$log" && break
    kill -0 $server 2>/dev/null || { cat "$log" >&2; exit 1; }
    sleep 0.1
done
url=$(grep -o "http://[0-9.:]*/" "$log" | head -1)
[ -n "$url" ] || { echo "the backbone did not start" >&2; exit 1; }
tail -n +1 -f "$log" &
tailer=$!

dotnet "$art/bin/Example/debug/Example.dll" --backbone "${url}backbone" --graph "$root/stubs/Facebook/graph.json" "$@"
sleep 0.2
