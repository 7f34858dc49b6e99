#!/bin/sh
# Stand-in for the apps that the hardware service starts (writing board, screenshot tool, screen
# mirror, annotation): it records how it was started, one line a start: its name, then each
# argument in brackets, in the file that RECORD_FILE names (./started.log when unset).
line="$(basename "$0")"
for arg in "$@"; do line="$line [$arg]"; done
echo "$line" >> "${RECORD_FILE:-started.log}"
