#!/bin/sh
# Stops the slapd that start.sh started, by its pid.
run=${STANDIN_LDAP_DIR:-/tmp/standin-slapd}
[ -f "$run/slapd.pid" ] || exit 0
pid=$(cat "$run/slapd.pid")
kill "$pid"
while kill -0 "$pid" 2>/dev/null; do sleep 0.1; done
rm -rf "$run"
