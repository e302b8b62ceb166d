/*
 * Stand-in for the two user32.dll window functions that the service application calls,
 * built as libuser32.so. Each prints its call and arguments on standard output and reports
 * success; no window is moved.
 */
#include <stdint.h>
#include <stdio.h>

void SwitchToThisWindow(intptr_t hWnd, int fAltTab)
{
	printf("SwitchToThisWindow(%ld, %d)\n", (long)hWnd, fAltTab);
	fflush(stdout);
}

int SetWindowPos(intptr_t hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, unsigned int uFlags)
{
	printf("SetWindowPos(%ld, %d, %d, %d, %d, %d, %u)\n", (long)hWnd, hWndInsertAfter, x, y, cx, cy, uFlags);
	fflush(stdout);
	return 1;
}
