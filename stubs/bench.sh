#!/usr/bin/env bash
# Stand-in bench runner: builds the modem-line shim (modemlines.c) and the stand-in bench
# (Bench/), starts the bench, which serves the stand-in instruments on <dir>/COM1 to COM6 through
# socat, runs the given command beside it with GALLANIX_BENCH=<dir> and the shim preloaded, then
# stops the bench. Usage: bash stubs/bench.sh COMMAND [ARGS...]
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
command -v socat >/dev/null || { echo "bench: socat is missing (apt-get install socat)" >&2; exit 2; }

dir=$(mktemp -d /tmp/gallanix-bench.XXXXXX)
bench=""
stop() {
    if [[ -n $bench ]]; then
        kill "$bench" 2>/dev/null || true
        wait "$bench" 2>/dev/null || true
    fi
    pkill -f "link=$dir/COM" 2>/dev/null || true
    rm -rf "$dir"
}
trap stop EXIT

gcc -shared -fPIC -O2 -o "$dir/modemlines.so" "$here/modemlines.c" -ldl
dotnet build "$here/Bench" -nologo -v quiet -o "$dir/bin" >"$dir/build.log" || { cat "$dir/build.log"; exit 1; }
dotnet "$dir/bin/Bench.dll" "$dir" &
bench=$!
for _ in $(seq 300); do
    [[ -e $dir/ready ]] && break
    kill -0 "$bench" 2>/dev/null || { echo "bench: the stand-in bench stopped" >&2; exit 1; }
    sleep 0.1
done
[[ -e $dir/ready ]] || { echo "bench: the stand-in bench did not start" >&2; exit 1; }

GALLANIX_BENCH=$dir LD_PRELOAD=$dir/modemlines.so "$@"
