#!/bin/sh
# Builds the stand-in for the native licence library zlcv (see zlcv.c) with gcc for this machine
# (x64 or arm64, 32-bit hosts get the zlcv_32 name) into stubs/zlcv/bin/, then copies it into each
# folder given, beside the built assemblies. Mono resolves DllImport "zlcv_64.dll" to libzlcv_64.so
# in the folder of the assembly that declares it.
# Usage: sh stubs/zlcv/build.sh [DEST_DIR...]
set -e
here=$(cd "$(dirname "$0")" && pwd)
if [ "$(getconf LONG_BIT)" = "32" ]; then name=libzlcv_32.so; else name=libzlcv_64.so; fi
mkdir -p "$here/bin"
gcc -shared -fPIC -O2 -fvisibility=hidden -o "$here/bin/$name" "$here/zlcv.c"
for dest in "$@"; do
    mkdir -p "$dest"
    cp "$here/bin/$name" "$dest/"
done
