#!/bin/bash
# Builds the four libraries into the site's bin, then serves the site on http://127.0.0.1:$PORT
# through fastcgi-mono-server4 (on 127.0.0.1:$FASTCGI_PORT) behind nginx, until stopped.
set -e
site="$(cd "$(dirname "$0")" && pwd)"
PORT=${PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-9000}
mkdir -p "$site/bin"
for project in "$site"/../Lorbelio.*/*.csproj; do
    dotnet build "$project" -nologo -v q -clp:ErrorsOnly -nodeReuse:false
    cp "$(dirname "$project")/bin/Debug/net48/$(basename "$project" .csproj).dll" "$site/bin/"
done

run="$(mktemp -d)"
cat > "$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:$PORT;
        root $site;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
        }
    }
}
CONF
trap 'kill $(jobs -p) 2>/dev/null; rm -rf "$run"' EXIT
trap 'exit 0' INT TERM
fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:$FASTCGI_PORT &
nginx -c "$run/nginx.conf" &
wait
