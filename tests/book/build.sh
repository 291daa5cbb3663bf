#!/bin/sh
# Builds the test EPWING book with FreePWING: tests/book/build.sh OUTDIR [TITLE [DIR]]
# (the book folder OUTDIR/DIR, testbook by default, holds CATALOGS-style "catalogs"). Sources are UTF-8 here;
# FreePWING reads EUC-JP, so each is converted in a scratch copy.
set -e
src=$(cd "$(dirname "$0")" && pwd)
out=$(mkdir -p "$1" && cd "$1" && pwd)
work=$(mktemp -d)
for f in Makefile catalogs.txt fullchar.txt star16.xbm cgraph.txt sound.txt fpwbook book.txt; do
  iconv -f UTF-8 -t EUC-JP "$src/$f" > "$work/$f"
done
python3 "$src/media.py" "$work"
cd "$work"
[ -n "$2" ] && sed -i "s/^Title .*/Title = \"$(echo "$2" | iconv -f UTF-8 -t EUC-JP)\"/" catalogs.txt
[ -n "$3" ] && sed -i "s/^DIR = .*/DIR = $3/" Makefile && sed -i "s/^Directory .*/Directory = \"$(echo "$3" | tr a-z A-Z)\"/" catalogs.txt
fpwmake >/dev/null
fpwmake catalogs >/dev/null
fpwmake install INSTALLDIR="$out" >/dev/null
rm -rf "$work"
