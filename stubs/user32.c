/* Stand-in for Windows' user32: the two calls MainForm makes to grey the Close item of the system menu. There is no system menu here, so they change nothing. */

void *GetSystemMenu(void *hWnd, int revert)
{
    return 0;
}

int EnableMenuItem(void *hMenu, int item, int enable)
{
    return -1;
}
