#!/usr/bin/env bash
# Stand-in for the update server: builds the viewer stand-in, zips it, writes release.ini and serves both on 127.0.0.1.
# Usage: bash stubs/update-server.sh [version]
set -e
version=${1:-1.2.0-beta}
port=8765 # the port of UpdateUrl in src/Properties/Resources.resx
here=$(cd "$(dirname "$0")" && pwd)
site=$(mktemp -d)
dotnet build "$here/Viewer/Viewer.csproj" -o "$site/viewer" -nologo -v q >&2
(cd "$site/viewer" && python3 -m zipfile -c ../viewer.zip *)
cat > "$site/release.ini" <<INI
[PointCloudEvergine]
Name=Viewer
URL=http://localhost:$port/viewer.zip
Version=$version
INI
cd "$site"
exec python3 -m http.server "$port" --bind 127.0.0.1
