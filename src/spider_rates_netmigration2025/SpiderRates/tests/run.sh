#!/bin/bash
cd "${0%/*}/.."; python3 stubs/hotel-spider.py & trap "kill $!" EXIT
dotnet build || exit 1
cd bin/Debug/net48
start() { MONO_IOMAP=all timeout 30 mono SpiderRates.exe & timeout 30 xdotool search --sync --onlyvisible --name "^$1\$" windowfocus --sync key Return && wait $!; }
check() { start "$1" && eval "$2" && ((++passed)) || { ((++failed)); echo "FAIL: $2"; }; }
rm -rf LOG; error="Hotel-Spider - Fehlermeldung!"
check Hotel-Spider 'printf "Code;Name\nS;Single\nD;Double\n" | cmp - LOG/rates_S.csv && [ -s LOG/RateCodeOK.dat ]'
rm LOG/rates_S.csv; sed s/1234/9999/ ../../../spider.config > spider.config
check "$error" '[ -z "$(ls LOG)" ]'
echo dnsTestName=nohost.invalid > spider.config
check Hotel-Spider 'start Hotel-Spider && [ $(grep -cx "[0-9].*, Error, Keine Internetverbindung\." LOG/spider.Log) = 1 ]'
rm -r LOG spider.config
check "$error" '[ ! -e LOG ]'
echo "$((passed)) passed, $((failed)) failed"; ((!failed))
