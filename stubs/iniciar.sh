#!/usr/bin/env bash
# Starts the stand-ins in the background and waits until both answer: the SQL Server stand-in
# (stubs/SqlServer) on localhost:1433 with the schema loaded, and the SMTP stand-in (stubs/smtp.py)
# on the port that ejemplo/Web.config names, with a self-signed certificate for "localhost" that
# this machine trusts. Received mails land in stubs/correo/, logs in stubs/*.log.
set -e
cd "$(dirname "$0")/.."
cert=/usr/local/share/ca-certificates/huellas-smtp.crt
key=/etc/ssl/private/huellas-smtp.key
if [ ! -f "$cert" ] || [ ! -f "$key" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=localhost \
    -addext subjectAltName=DNS:localhost -keyout "$key" -out "$cert" 2>/dev/null
  update-ca-certificates > /dev/null
fi
smtp_port=$(grep -o 'port="[0-9]*"' ejemplo/Web.config | tr -dc 0-9)
nohup dotnet run --project stubs/SqlServer -- src/BaseDeDatos.sql 1433 > stubs/SqlServer.log 2>&1 &
nohup /usr/bin/python3 stubs/smtp.py ejemplo/Web.config "$cert" "$key" stubs/correo > stubs/smtp.log 2>&1 &
for port in 1433 "$smtp_port"; do
  for _ in $(seq 120); do (echo > /dev/tcp/localhost/"$port") 2>/dev/null && continue 2; sleep 1; done
  echo "stand-in on port $port did not start; see stubs/*.log" >&2; exit 1
done
echo "stand-ins ready: SQL Server on localhost:1433, SMTP on localhost:$smtp_port"
