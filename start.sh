#!/bin/bash
# Builds the site and serves it on http://127.0.0.1:$PORT/ (default 8080): fastcgi-mono-server4
# behind nginx, both on loopback, until Ctrl-C. SITE_ROOT serves another copy of src/ without
# building (the tests use it); the database is made from App_Data/schema.sql when it is missing.
set -e
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9001}
if [ -z "$SITE_ROOT" ]; then
	SITE_ROOT=$PWD/src
	dotnet build src/DaldeZo.csproj -nologo -v q
fi
DB=$SITE_ROOT/$(sed -n 's/.*name="ConnectionString" connectionString="\([^"]*\)".*/\1/p' "$SITE_ROOT/Web.config")
[ -f "$DB" ] || sqlite3 "$DB" < "$SITE_ROOT/App_Data/schema.sql" > /dev/null
RUN=$(mktemp -d)
cat > "$RUN/nginx.conf" <<CONF
daemon off;
pid $RUN/nginx.pid;
error_log $RUN/error.log;
events { worker_connections 64; }
http {
	access_log off;
	client_body_temp_path $RUN/body;
	fastcgi_temp_path $RUN/fastcgi;
	proxy_temp_path $RUN/proxy;
	uwsgi_temp_path $RUN/uwsgi;
	scgi_temp_path $RUN/scgi;
	client_max_body_size 20m;
	server {
		listen 127.0.0.1:$PORT;
		listen [::1]:$PORT;
		root $SITE_ROOT;
		index index.aspx;
		location / {
			fastcgi_pass 127.0.0.1:$FCGI_PORT;
			include /etc/nginx/fastcgi_params;
			fastcgi_param PATH_INFO "";
			fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
			# pages with Response.BufferOutput=false make Mono send empty FastCGI records, which end the page when nginx buffers
			fastcgi_buffering off;
		}
	}
}
CONF
trap 'kill $(jobs -p) 2>/dev/null; rm -rf "$RUN"' EXIT
fastcgi-mono-server4 /applications=/:"$SITE_ROOT" /socket=tcp:127.0.0.1:$FCGI_PORT &
nginx -c "$RUN/nginx.conf" -p "$RUN" &
echo "http://127.0.0.1:$PORT/index.aspx"
wait
