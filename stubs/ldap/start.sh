#!/bin/sh
# Starts the stand-in for the Active Directory domain controller: Debian's slapd on loopback,
# with this folder's schema and directory, in a fresh run folder. stop.sh stops it by its pid.
# STANDIN_LDAP_SERVER (host:port, default 127.0.0.1:38900) names the port, the same setting that
# the System.DirectoryServices stand-in reads; STANDIN_LDAP_DIR the run folder.
set -e
here=$(cd "$(dirname "$0")" && pwd)
server=${STANDIN_LDAP_SERVER:-127.0.0.1:38900}
run=${STANDIN_LDAP_DIR:-/tmp/standin-slapd}
host=$(hostname)
"$here/stop.sh"
rm -rf "$run"
mkdir -p "$run/data" "$run/winnt"
sed -e "s|@HERE@|$here|g" -e "s|@RUN@|$run|g" "$here/slapd.conf" > "$run/slapd.conf"
slapadd -q -f "$run/slapd.conf" -b "DC=example,DC=local" -l "$here/directory.ldif"
sed "s|@HOST@|${host%%.*}|g" "$here/winnt.ldif" | slapadd -q -f "$run/slapd.conf" -b "CN=WinNT"
slapd -f "$run/slapd.conf" -h "ldap://127.0.0.1:${server##*:}/"
for i in $(seq 50); do
    ldapsearch -x -H "ldap://127.0.0.1:${server##*:}/" -s base -b "" >/dev/null 2>&1 && exit 0
    sleep 0.2
done
echo "slapd did not answer" >&2
exit 1
