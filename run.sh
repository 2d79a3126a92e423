#!/usr/bin/env bash
# ./run.sh test                        builds stubs/, src/ and tests/, and runs the tests under Mono
# ./run.sh start DRAWING [COMMAND...]  builds the example and starts it: the CAD host's part
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
case "${1:-}" in
    test)
        dotnet build tests/Tests.csproj -nologo -v quiet
        runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
        cd tests/bin/Debug/net48
        xvfb-run -a mono "$runner" Tests.dll -noshadow
        ;;
    start)
        shift
        dotnet build example/Example.csproj -nologo -v quiet
        xvfb-run -a mono example/bin/Debug/net48/Example.exe "$@"
        ;;
    *)
        echo "usage: ./run.sh test | ./run.sh start DRAWING [COMMAND...]" >&2
        exit 2
        ;;
esac
