/*
 * Stand-in for a serial port's modem lines on a pseudo-terminal, loaded with LD_PRELOAD.
 * Mono's SerialPort.Open reads and sets DTR/RTS through TIOCMGET/TIOCMSET, which a pty refuses
 * with ENOTTY. Only then this lets the two calls succeed, TIOCMGET reporting no lines.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <stddef.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real_ioctl)(int, unsigned long, ...);
	va_list ap;
	void *arg;
	int rc;

	va_start(ap, request);
	arg = va_arg(ap, void *);
	va_end(ap);
	if (real_ioctl == NULL)
		real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
	rc = real_ioctl(fd, request, arg);
	if (rc < 0 && errno == ENOTTY && (request == TIOCMGET || request == TIOCMSET)) {
		if (request == TIOCMGET)
			*(int *)arg = 0;
		return 0;
	}
	return rc;
}
