#!/usr/bin/env bash
# ./run.sh serves the site; ./run.sh test runs the tests against it
set -eu
cd "$(dirname "$0")"
port=${PORT:-8080}
[ "${1:-}" = test ] && port=${TEST_PORT:-8081}
dotnet build src -nologo -v q
[ -f src/App_Data/MF.db ] || sqlite3 src/App_Data/MF.db < src/App_Data/MF.sql
tmp=$(mktemp -d)
echo "daemon off; pid $tmp/pid; error_log $tmp/log; events {} http { access_log off; client_body_buffer_size 1m; server { listen 127.0.0.1:$port; root $PWD/src;
  location / { include /etc/nginx/fastcgi_params; fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name; fastcgi_param PATH_INFO \"\"; fastcgi_pass 127.0.0.1:$((port + 1000)); } } }" > $tmp/conf
fastcgi-mono-server4 /applications=/:$PWD/src /socket=tcp:127.0.0.1:$((port + 1000)) > $tmp/fcgi 2>&1 & fcgi=$!
nginx -c $tmp/conf & web=$!
trap 'kill $web $fcgi; rm -rf $tmp' EXIT
until curl -so /dev/null 127.0.0.1:$port/SignIn.axd; do sleep 1; done
if [ "${1:-}" = test ]; then SITE_URL=http://127.0.0.1:$port/ dotnet test tests -nologo; else echo "Serving http://127.0.0.1:$port/"; wait; fi
