/*
 * Stand-in for the native Rockey2.dll, the driver of the Rockey2 USB licence dongle that 048's main window asks
 * for (RY2_Find, RY2_Open). This machine has no such dongle: RY2_Find finds none (0 dongles) and RY2_Open opens
 * nothing (non-zero: failure), so the editor goes on to its license.txt check, as on a machine without the dongle.
 * Built as libRockey2.dll.so by Rockey2.targets.
 */

int RY2_Find(void)
{
    return 0;
}

int RY2_Open(int mode, int uid, int *hid)
{
    (void)mode;
    (void)uid;
    (void)hid;
    return -1;
}
