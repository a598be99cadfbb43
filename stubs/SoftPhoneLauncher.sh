#!/bin/sh
# Stand-in for SoftPhoneLauncher.exe, the separate program that restarts SoftPhone (ProcessUtil.Restart).
# The build puts it beside SoftPhone.exe under that name. Given RESTART, it waits until the SoftPhone
# that started it has ended, then starts SoftPhone again through the runtime copy named SoftPhone.
dir=$(dirname "$0")
if [ "$1" = "RESTART" ]; then
    while kill -0 "$PPID" 2>/dev/null; do
        sleep 0.2
    done
    exec "$dir/SoftPhone" "$dir/SoftPhone.exe"
fi
