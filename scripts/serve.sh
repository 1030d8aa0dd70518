#!/usr/bin/env bash
# Serves the bank-management operations on http://127.0.0.1:8080/api/{Operation} until stopped (Ctrl-C):
# prepares the machine and a fresh database, builds the site into web/bin, starts the PWMS stand-in, fastcgi-mono-server4 and nginx.
source "$(dirname "${BASH_SOURCE[0]}")/prepare.sh" mono-fastcgi-server4 nginx
dotnet build "$root/src" -o "$root/web/bin" -v q -nologo >/dev/null
start_pwms
fastcgi-mono-server4 /applications=/:"$root/web" /socket=tcp:127.0.0.1:9000 &
fastcgi_pid=$!
nginx -p "$root/web" -c nginx.conf
trap 'nginx -p "$root/web" -c nginx.conf -s stop; kill $fastcgi_pid $pwms_pid' EXIT
echo "Serving on http://127.0.0.1:8080: POST /api/{Operation} with the operation's request as JSON, e.g."
echo "  curl -d '{\"Bank\":{\"Code\":\"NBE\",\"Name\":\"National Bank\",\"IsActive\":true},\"BankConfiguration\":{},\"BankHostsEnabled\":[{\"HostRefId\":1,\"IsEnabled\":true}]}' http://127.0.0.1:8080/api/SaveBank"
wait $fastcgi_pid
