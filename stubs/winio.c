/*
 * Stand-in for the WinIo driver library (WinIo64.dll), built as libWinIo64.so.
 * The device's physical memory is a file named by the environment variable WINIO_PHYSMEM:
 * an address is the offset of a 4-byte little-endian word in it (a sparse file).
 * Writes go straight to the file, so one process reads what another wrote.
 */
#include <fcntl.h>
#include <stdint.h>
#include <stdlib.h>
#include <unistd.h>

static int mem = -1;

int InitializeWinIo(void)
{
	const char *path = getenv("WINIO_PHYSMEM");
	if (mem < 0 && path != NULL)
		mem = open(path, O_RDWR | O_CREAT, 0666);
	return mem >= 0;
}

void ShutdownWinIo(void)
{
	if (mem >= 0)
		close(mem);
	mem = -1;
}

int GetPhysLong(uintptr_t address, uint32_t *value)
{
	unsigned char b[4] = { 0, 0, 0, 0 };
	if (mem < 0 || pread(mem, b, 4, (off_t)address) < 0)
		return 0;
	*value = b[0] | b[1] << 8 | b[2] << 16 | (uint32_t)b[3] << 24;
	return 1;
}

int SetPhysLong(uintptr_t address, uint32_t value)
{
	unsigned char b[4] = { value, value >> 8, value >> 16, value >> 24 };
	return mem >= 0 && pwrite(mem, b, 4, (off_t)address) == 4;
}
