#!/usr/bin/env bash
# Builds the solution and runs all tests under Mono and Xvfb, with a fresh HOME (so Mono's registry starts empty)
# and, where CUPS is installed, a PDF printer as the default printer.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build GanttForOutlook.sln -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
if [ -x /usr/sbin/cupsd ]; then
  pgrep -x cupsd >/dev/null || /usr/sbin/cupsd
  for i in $(seq 20); do lpstat -r >/dev/null 2>&1 && break; sleep 0.5; done
  lpstat -d 2>/dev/null | grep -q 'destination: PDF' || { lpadmin -p PDF -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd -E && lpadmin -d PDF; }
fi
export PDF_DIR="${PDF_DIR:-$(getent passwd "$(id -un)" | cut -d: -f6)/PDF}"
HOME=$(mktemp -d) xvfb-run -a -s "-screen 0 1600x900x24" mono "$runner" tests/bin/Debug/net48/Tests.dll -parallel none "$@"
