/*
 * Stand-in for a real serial port's modem lines (DTR, RTS, CTS, DSR, CD), preloaded with
 * LD_PRELOAD into the process that runs the drivers. A pty has no modem lines, so the kernel
 * refuses TIOCMGET, TIOCMSET, TIOCMBIS and TIOCMBIC on it and .NET's SerialPort throws
 * "Inappropriate ioctl for device" when DtrEnable or RtsEnable is set. Here those calls succeed
 * on a pty and keep the lines' state for each file descriptor; every other call is passed on.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

#define MAX_FDS 4096

static int lines[MAX_FDS];

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    va_start(args, request);
    void *arg = va_arg(args, void *);
    va_end(args);

    if (!real_ioctl)
    {
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    }

    int result = real_ioctl(fd, request, arg);
    int is_modem = request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC;
    if (result == 0 || !is_modem || (errno != ENOTTY && errno != EINVAL) || fd < 0 || fd >= MAX_FDS)
    {
        return result;
    }

    int *bits = (int *)arg;
    /* The far end is always there: clear to send, data set ready, carrier detected. */
    int always = TIOCM_CTS | TIOCM_DSR | TIOCM_CAR;
    switch (request)
    {
        case TIOCMGET: *bits = lines[fd] | always; break;
        case TIOCMSET: lines[fd] = *bits; break;
        case TIOCMBIS: lines[fd] |= *bits; break;
        default: lines[fd] &= ~*bits; break;
    }
    errno = 0;
    return 0;
}
