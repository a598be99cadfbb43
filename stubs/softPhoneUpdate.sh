#!/bin/sh
# Stand-in for softPhoneUpdate.exe, the separate program that SoftPhone's update() starts with the new
# version. The build puts it beside SoftPhone.exe under that name. It waits until the SoftPhone that
# started it has ended, puts the downloaded SoftPhone.temp.exe in place of SoftPhone.exe, and starts
# SoftPhone again through the runtime copy named SoftPhone.
dir=$(dirname "$0")
if [ -n "$1" ]; then
    while kill -0 "$PPID" 2>/dev/null; do
        sleep 0.2
    done
    mv -f "$dir/SoftPhone.temp.exe" "$dir/SoftPhone.exe"
    exec "$dir/SoftPhone" "$dir/SoftPhone.exe"
fi
