/*
 * Stand-in for the two Windows calls QuavoTec.Microservice uses to hide its console
 * (kernel32 GetConsoleWindow, user32 ShowWindow), mapped by Mono dllmap. A terminal here has no
 * window handle: GetConsoleWindow answers none, and ShowWindow reports the window as not shown.
 */
#include <stddef.h>

void *GetConsoleWindow(void)
{
    return NULL;
}

int ShowWindow(void *hWnd, int nCmdShow)
{
    return 0;
}
