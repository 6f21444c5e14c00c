#!/usr/bin/env bash
# Starts mivilio CRM on this machine and prints its URL:
#   - builds the web project (and with it msCRMBO) when site/bin is missing or older than the sources, and with gcc the
#     native stand-ins of stubs/Kernel32 and stubs/TextDriver into site/bin (the text driver registered for unixODBC in
#     the run folder's odbcinst.ini, which ODBCSYSINI points the host at),
#   - the SQL Server stand-in (build/sqlserver.sh) on build/out/crm.db, at the port of the ConnectionString in site/web.config,
#   - fastcgi-mono-server4 serving site/ on 127.0.0.1:$CRM_FCGI_PORT (default 9000),
#   - nginx on 127.0.0.1:$CRM_PORT (default 8080), with its own config, pid and logs in build/out/run.
# Each runs in its own process group; Ctrl-C stops them all, so does `build/start.sh stop` from another shell.
# CRM_SITE and CRM_RUN serve another copy of the site with its own run folder (build/test.sh: the test copy).
set -u
cd "$(dirname "$0")/.."
root=$(pwd)
site=${CRM_SITE:-$root/site}
run=${CRM_RUN:-$root/build/out/run}
http_port=${CRM_PORT:-8080}
fcgi_port=${CRM_FCGI_PORT:-9000}
db_port=$(grep -o 'Data Source=127.0.0.1,[0-9]*' "$site/web.config" | cut -d, -f2)
db_file=${CRM_DB_FILE:-$root/build/out/crm.db}

stop() {
	for name in nginx fastcgi sqlserver; do
		if [ -f "$run/$name.pid" ]; then
			pid=$(cat "$run/$name.pid")
			# only a process this script started: its command line names this checkout
			if [ -r /proc/$pid/cmdline ] && tr '\0' ' ' < /proc/$pid/cmdline | grep -qF -e "$root" -e "$db_file"; then
				kill -- -"$pid" 2>/dev/null || kill "$pid" 2>/dev/null
				echo "stopped $name ($pid)"
			fi
			rm -f "$run/$name.pid"
		fi
	done
}

wait_port() {
	for i in $(seq 1 "$2"); do
		(exec 3<>/dev/tcp/127.0.0.1/$1) 2>/dev/null && return 0
		sleep 1
	done
	return 1
}

if [ "${1:-}" = "stop" ]; then
	stop
	exit 0
fi

mkdir -p "$run" "$site/App_Data/documents" "$site/App_Data/emailattachments" "$site/App_Data/temp"
stop >/dev/null

# Build when needed
dll=$site/bin/mivilio.CRM.Web.dll
if [ ! -f "$dll" ] || [ -n "$(find src build stubs \( -name bin -o -name obj -o -name out \) -prune -o -newer "$dll" \( -name '*.cs' -o -name '*.resx' -o -name '*.csproj' -o -name '*.xml' \) -print -quit 2>/dev/null)" ]; then
	echo "building..."
	dotnet build build/Web/mivilio.CRM.Web.csproj -c Release -nologo -v q || { echo "build failed"; exit 1; }
fi

# Native stand-ins into the site's bin: kernel32's profile functions (stubs/Kernel32, mapped by mivilio.CRM.Web.dll.config;
# the host finds it through LD_LIBRARY_PATH, as ASP.NET runs shadow copies of the assemblies) and the ODBC text driver the
# CSV import reads through (stubs/TextDriver), registered for unixODBC in $run/odbcinst.ini (ODBCSYSINI)
if [ ! -f "$site/bin/libtextdriver.so" ] || [ -n "$(find stubs/Kernel32 stubs/TextDriver -newer "$site/bin/libtextdriver.so" -name '*.c')" ]; then
	gcc -shared -fPIC -O2 -o "$site/bin/libkernel32.so" stubs/Kernel32/kernel32.c &&
		gcc -shared -fPIC -O2 -o "$site/bin/libtextdriver.so" stubs/TextDriver/textdriver.c stubs/Kernel32/kernel32.c || { echo "gcc failed"; exit 1; }
fi
printf '[Microsoft Text Driver (*.txt; *.csv)]\nDescription=stubs/TextDriver\nDriver=%s\n' "$site/bin/libtextdriver.so" > "$run/odbcinst.ini"

trap 'stop; exit 0' INT TERM

for port in $db_port $fcgi_port $http_port; do
	for i in 1 2 3 4 5 6; do
		(exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null || continue 2
		sleep 1
	done
	echo "port $port is in use by another program"; exit 1
done

# SQL Server stand-in
if [ -x build/sqlserver.sh ]; then
	mkdir -p "$(dirname "$db_file")"
	setsid build/sqlserver.sh "$db_file" $db_port > "$run/sqlserver.log" 2>&1 &
	echo $! > "$run/sqlserver.pid"
	wait_port $db_port 60 || { echo "the SQL Server stand-in did not start (see $run/sqlserver.log)"; stop; exit 1; }
else
	echo "warning: build/sqlserver.sh is missing, no database is started"
fi

# ASP.NET host
ODBCSYSINI=$run LD_LIBRARY_PATH="$site/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}" setsid fastcgi-mono-server4 /applications=/:"$site"/ /root="$site" /socket=tcp:127.0.0.1:$fcgi_port \
	/logfile="$run/fastcgi.log" /loglevels=Standard > "$run/fastcgi.out" 2>&1 &
echo $! > "$run/fastcgi.pid"
wait_port $fcgi_port 60 || { echo "fastcgi-mono-server4 did not start (see $run/fastcgi.out)"; stop; exit 1; }

# nginx in front of it
user=""
[ "$(id -u)" = "0" ] && user="user root;"
cat > "$run/nginx.conf" <<EOF
$user
worker_processes 1;
daemon off;
pid $run/nginx-master.pid;
error_log $run/nginx-error.log;
events { worker_connections 64; }
http {
	access_log $run/nginx-access.log;
	client_body_temp_path $run/nginx-body;
	fastcgi_temp_path $run/nginx-fastcgi;
	proxy_temp_path $run/nginx-proxy;
	uwsgi_temp_path $run/nginx-uwsgi;
	scgi_temp_path $run/nginx-scgi;
	include /etc/nginx/mime.types;
	client_max_body_size 50m;
	server {
		listen 127.0.0.1:$http_port;
		root $site;
		# the pages are UTF-8 (web.config's responseEncoding); Mono's host does not say so in the header
		charset utf-8;
		# the folders IIS keeps hidden (Mono's host would serve their files)
		location ~* ^/(bin|App_Data|App_Code)/ {
			return 404;
		}
		# what ASP.NET serves (pages, services, handlers, resources; / as default.aspx) and the files it refuses to serve go
		# to the ASP.NET host, as IIS hands it the extensions mapped to ASP.NET
		location ~* (/|\.(aspx|asmx|ashx|axd|asax|ascx|master|config|cs|resx|resources|sitemap|skin|browser))\$ {
			include /etc/nginx/fastcgi_params;
			fastcgi_index default.aspx;
			fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
			fastcgi_param PATH_INFO "";
			fastcgi_pass 127.0.0.1:$fcgi_port;
		}
		# the site's own static files (images, scripts, styles, documents) are served here, a missing one answered 404 here
		location / {
			try_files \$uri =404;
		}
	}
}
EOF
setsid nginx -p "$run" -e "$run/nginx-error.log" -c "$run/nginx.conf" &
echo $! > "$run/nginx.pid"
wait_port $http_port 20 || { echo "nginx did not start (see $run/nginx-error.log)"; stop; exit 1; }

echo "mivilio CRM: http://127.0.0.1:$http_port/user/logon.aspx   (Ctrl-C or build/start.sh stop to end)"
wait
