#!/usr/bin/env bash
# Builds everything, starts the services the tests need (each bound to 127.0.0.1), runs every test,
# and stops what it started, by PID. Exits with the test run's status.
set -u
cd "$(dirname "$0")"
export MONO_IOMAP=all
export SQLSERVER_PORT=${SQLSERVER_PORT:-14331}

dotnet build FleetTelematics.sln || exit 1
# The tests' own configuration (read by the tests and by the code they call in-process) at this run's stand-in.
sed -i "s/127.0.0.1,[0-9]*;/127.0.0.1,$SQLSERVER_PORT;/g" tests/bin/Debug/net48/Tests.dll.config

run=$(mktemp -d)
pids=()
stop() {
  [ -n "${RABBITMQ_NODENAME:-}" ] && /usr/lib/rabbitmq/bin/rabbitmqctl -q shutdown >/dev/null 2>&1
  for p in "${pids[@]}"; do kill "$p" 2>/dev/null; done
}
trap stop EXIT

mono stubs/SqlServer/bin/Debug/net48/SqlServerStandIn.exe --port "$SQLSERVER_PORT" --data "$run/sql" --scripts databases > "$run/sql.log" 2>&1 &
pids+=($!)
for _ in $(seq 120); do grep -q listening "$run/sql.log" && break; sleep 0.5; done
grep -q listening "$run/sql.log" || { cat "$run/sql.log"; exit 1; }

# The uplink queue's broker on 127.0.0.1:5672 (where the queue path .\private$\adminq leads), with its own
# Erlang port mapper and node name.
export RABBITMQ_NODENAME=fleettest@localhost RABBITMQ_NODE_IP_ADDRESS=127.0.0.1 RABBITMQ_NODE_PORT=5672
export ERL_EPMD_ADDRESS=127.0.0.1 ERL_EPMD_PORT=4370 RABBITMQ_DIST_PORT=25673
export RABBITMQ_MNESIA_BASE="$run/rabbitmq" RABBITMQ_LOG_BASE="$run/rabbitmq"
export RABBITMQ_SERVER_ADDITIONAL_ERL_ARGS="-kernel inet_dist_use_interface {127,0,0,1}"
epmd -address 127.0.0.1 -port "$ERL_EPMD_PORT" &
pids+=($!)
/usr/lib/rabbitmq/bin/rabbitmq-server > "$run/rabbitmq.log" 2>&1 &
pids+=($!)
for _ in $(seq 60); do /usr/lib/rabbitmq/bin/rabbitmqctl -q await_startup >/dev/null 2>&1 && break; sleep 1; done
/usr/lib/rabbitmq/bin/rabbitmqctl -q await_startup || { cat "$run/rabbitmq.log"; exit 1; }

# The MelnoLia service as deployed: the service host beside MelnoLia.dll with the service's web.config as its
# configuration, pointed at this run's stand-in, port and package folder.
export MELNOLIA_URL=http://127.0.0.1:8091/MelnoLia/ MELNOLIA_PACKAGES="$run/packages"
mkdir -p "$run/packages" "$run/MelnoLia"
cp 009_MelnoLia/bin/Debug/net48/*.dll stubs/SOLRINEX.ServiceHost/bin/Debug/net48/SOLRINEX.ServiceHost.exe "$run/MelnoLia/"
sed -e "s/127.0.0.1,14330/127.0.0.1,$SQLSERVER_PORT/g" -e "s#127.0.0.1:8090/#127.0.0.1:8091/#g" \
    -e "s#<value>.run/packages</value>#<value>$run/packages</value>#" 009_MelnoLia/web.config > "$run/MelnoLia/SOLRINEX.ServiceHost.exe.config"
mono "$run/MelnoLia/SOLRINEX.ServiceHost.exe" "$run/MelnoLia/MelnoLia.dll" > "$run/host.log" 2>&1 &
pids+=($!)
for _ in $(seq 120); do grep -q "services open" "$run/host.log" && break; sleep 0.5; done
grep -q "services open" "$run/host.log" || { cat "$run/host.log"; exit 1; }

# The DMC console as served: its site (pages, bin, web.config pointed at this run's stand-in) behind nginx and
# fastcgi-mono-server4.
export DMC_URL=http://127.0.0.1:8081/
mkdir -p "$run/dmc" "$run/.run/nginx-tmp"
cp -r 008_SOLRINEXDMC/Global.asax 008_SOLRINEXDMC/Views 008_SOLRINEXDMC/bin "$run/dmc/"
sed -e "s/127.0.0.1,14330/127.0.0.1,$SQLSERVER_PORT/g" 008_SOLRINEXDMC/web.config > "$run/dmc/web.config"
sed -e "s/127.0.0.1:8080/127.0.0.1:8081/" -e "s/127.0.0.1:9000/127.0.0.1:9001/" -e "s#root 008_SOLRINEXDMC#root dmc#" 008_SOLRINEXDMC/nginx.conf > "$run/nginx.conf"
fastcgi-mono-server4 /applications=/:"$run/dmc" /socket=tcp:127.0.0.1:9001 > "$run/fastcgi.log" 2>&1 &
pids+=($!)
nginx -p "$run/" -c "$run/nginx.conf" > "$run/nginx.log" 2>&1 &
pids+=($!)
for _ in $(seq 120); do curl -s -o /dev/null -m 5 "$DMC_URL" && break; sleep 0.5; done

dotnet test FleetTelematics.sln --no-build
