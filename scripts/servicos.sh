#!/usr/bin/env bash
# Sobe nesta máquina, em loopback, os serviços de que o servidor precisa (se ainda não estão no ar).
set -euo pipefail
raiz="$(cd "$(dirname "$0")/.." && pwd)"
base="${SERVIDORBUSNET_SERVICOS:-/tmp/servidorbusnet}"
mkdir -p "$base"

escutando() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
aguardar() { # porta, nome
    for _ in $(seq 1 120); do escutando "$1" && return 0; sleep 0.5; done
    echo "$2 não abriu a porta $1" >&2; return 1
}

# ActiveMQ (Debian) com o conector STOMP de stubs/activemq/activemq.xml
if ! escutando 61613; then
    mkdir -p "$base/activemq/conf" "$base/activemq/data"
    nohup java -Xmx256M -Dactivemq.home=/usr/share/activemq -Dactivemq.base="$base/activemq" \
        -Dactivemq.conf="$base/activemq/conf" -Dactivemq.data="$base/activemq/data" \
        -jar /usr/share/activemq/bin/activemq.jar start "xbean:file:$raiz/stubs/activemq/activemq.xml" \
        > "$base/activemq/activemq.log" 2>&1 &
    aguardar 61613 ActiveMQ
fi

# Redis (Debian), banco 11 pelo dbRedis do App.config
if ! escutando 6379; then
    mkdir -p "$base/redis"
    redis-server --port 6379 --bind 127.0.0.1 --save "" --appendonly no --daemonize yes \
        --dir "$base/redis" --logfile "$base/redis/redis.log"
    aguardar 6379 Redis
fi

# PostgreSQL (Debian): o cluster do pacote; o banco do EntityContext é criado pelo esquema de 001_DataAcces
if ! escutando 5432; then
    read -r versao cluster _ < <(pg_lsclusters -h | head -1)
    pg_ctlcluster "$versao" "$cluster" start
    aguardar 5432 PostgreSQL
fi
if ! su postgres -c "psql -tAc \"SELECT 1 FROM pg_database WHERE datname = 'servidorbusnet'\"" | grep -q 1; then
    su postgres -c "psql -v ON_ERROR_STOP=1 -q" <<'SQL'
DO $$ BEGIN
    IF NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = 'servidorbusnet') THEN
        CREATE ROLE servidorbusnet LOGIN PASSWORD 'servidorbusnet';
    END IF;
END $$;
CREATE DATABASE servidorbusnet OWNER servidorbusnet;
SQL
    PGPASSWORD=servidorbusnet psql -h 127.0.0.1 -U servidorbusnet -d servidorbusnet -v ON_ERROR_STOP=1 -q \
        -f "$raiz/001_DataAcces/sql/esquema.sql"
fi
