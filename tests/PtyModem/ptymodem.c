/*
 * Stand-in for the modem-control lines (DTR, RTS) of a real serial device, for the USB hub tests.
 * The tests run the hub's serial connection over a pseudo-terminal pair, and a pseudo-terminal has no
 * modem lines: Linux refuses the ioctls that set them, so opening the port with DtrEnable fails.
 * Preloaded into the test host, this lets those ioctls succeed on a pseudo-terminal and changes nothing
 * else: every other call goes to the real ioctl.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    va_start(args, request);
    void *arg = va_arg(args, void *);
    va_end(args);

    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    int result = real_ioctl(fd, request, arg);
    int isModemLines = request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC;
    if (result < 0 && isModemLines && (errno == ENOTTY || errno == EINVAL))
    {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    return result;
}
