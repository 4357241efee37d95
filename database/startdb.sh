#!/bin/bash
# 启动教师机数据库（MariaDB 代替随产品的 MySQL）：startdb.sh [数据目录] [端口]
# 数据目录默认是程序旁的 zxrddata/mysql/data（<仓库>/bin/zxrddata/mysql/data），端口默认 5166。
# 第一次创建数据目录并加载 zxrdtser.sql；只听 127.0.0.1；socket 和 pid 放在数据目录里；
# 已在运行时直接返回。
here=$(cd "$(dirname "$0")" && pwd)
datadir=${1:-$here/../bin/zxrddata/mysql/data}
port=${2:-5166}
me=$(id -un)
mkdir -p "$datadir" && datadir=$(cd "$datadir" && pwd) || exit 1
sock=$datadir/mysqld.sock
PATH=$PATH:/usr/sbin:/usr/local/sbin

if mariadb-admin --no-defaults -h127.0.0.1 -P"$port" --connect-timeout=2 ping >/dev/null 2>&1; then
    echo "数据库已在 127.0.0.1:$port 运行"
    exit 0
fi
opts=(--datadir="$datadir" --user="$me" --lower-case-table-names=1 --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci)
if [ ! -d "$datadir/mysql" ]; then
    mariadb-install-db --no-defaults "${opts[@]}" --skip-test-db >"$datadir/install.log" 2>&1 \
        || { cat "$datadir/install.log"; exit 1; }
fi
setsid nohup mariadbd --no-defaults "${opts[@]}" --port="$port" --bind-address=127.0.0.1 --skip-name-resolve \
    --socket="$sock" --pid-file="$datadir/mysqld.pid" --log-error="$datadir/mysqld.err" </dev/null >/dev/null 2>&1 &
for i in $(seq 60); do
    mariadb-admin --no-defaults --socket="$sock" ping >/dev/null 2>&1 && break
    sleep 1
done
mariadb-admin --no-defaults --socket="$sock" ping >/dev/null 2>&1 || { tail -20 "$datadir/mysqld.err"; exit 1; }
if [ ! -d "$datadir/zxrdtser" ]; then
    mariadb --no-defaults --socket="$sock" -u"$me" <"$here/zxrdtser.sql" || exit 1
fi
echo "数据库已启动：127.0.0.1:$port，数据目录 $datadir"
