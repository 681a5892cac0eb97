#!/usr/bin/env bash
# Stand-in back end: installs the Firebird 3 server when missing, starts it by hand (no systemd),
# and creates the stand-in database from stubs/torveria.sql from scratch.
set -euo pipefail
cd "$(dirname "$0")"

if ! command -v isql-fb >/dev/null || [ ! -x /usr/sbin/fbguard ]; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y firebird3.0-server firebird3.0-utils
fi

/etc/init.d/firebird3.0 start
for i in $(seq 50); do
  (exec 3<>/dev/tcp/127.0.0.1/3050) 2>/dev/null && break
  sleep 0.2
done

. <(grep '^ISC_' /etc/firebird/3.0/SYSDBA.password)
rm -f /var/lib/firebird/3.0/data/torveria.fdb
isql-fb -q -bail -user "$ISC_USER" -password "$ISC_PASSWORD" -i torveria.sql
