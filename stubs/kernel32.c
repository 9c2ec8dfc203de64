/*
 * Stand-in for Windows' kernel32.dll, for running Installer.Core on Linux; not part of the
 * library. It serves the file functions that Kernel32Api.cs imports over POSIX calls, leaving
 * errno set for SetLastError.
 */
#include <errno.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

#define FILE_ATTRIBUTE_DIRECTORY 0x10u
#define FILE_ATTRIBUTE_NORMAL 0x80u
#define FILE_ATTRIBUTE_REPARSE_POINT 0x400u
#define INVALID_FILE_ATTRIBUTES 0xFFFFFFFFu

typedef struct {
	uint32_t low, high;
} FILETIME;

/* Field for field the BY_HANDLE_FILE_INFORMATION of Kernel32Api.cs. */
typedef struct {
	uint32_t dwFileAttributes;
	FILETIME ftCreationTime, ftLastAccessTime, ftLastWriteTime;
	uint32_t dwVolumeSerialNumber, nFileSizeHigh, nFileSizeLow, nNumberOfLinks, nFileIndexHigh, nFileIndexLow;
} BY_HANDLE_FILE_INFORMATION;

/* Paths arrive as UTF-16, from CharSet.Unicode imports; the caller frees the UTF-8 copy. */
static char *to_utf8(const uint16_t *path)
{
	size_t length = 0, out = 0;
	char *utf8;
	if (!path) {
		errno = ENOENT;
		return NULL;
	}
	while (path[length])
		length++;
	if (!(utf8 = malloc(length * 3 + 1)))
		return NULL;
	for (size_t i = 0; i < length; i++) {
		uint32_t c = path[i];
		if (c >= 0xD800 && c < 0xDC00 && path[i + 1] >= 0xDC00 && path[i + 1] < 0xE000)
			c = 0x10000 + ((c - 0xD800) << 10) + (path[++i] - 0xDC00);
		if (c < 0x80) {
			utf8[out++] = (char)c;
		} else if (c < 0x800) {
			utf8[out++] = (char)(0xC0 | c >> 6);
			utf8[out++] = (char)(0x80 | (c & 0x3F));
		} else if (c < 0x10000) {
			utf8[out++] = (char)(0xE0 | c >> 12);
			utf8[out++] = (char)(0x80 | (c >> 6 & 0x3F));
			utf8[out++] = (char)(0x80 | (c & 0x3F));
		} else {
			utf8[out++] = (char)(0xF0 | c >> 18);
			utf8[out++] = (char)(0x80 | (c >> 12 & 0x3F));
			utf8[out++] = (char)(0x80 | (c >> 6 & 0x3F));
			utf8[out++] = (char)(0x80 | (c & 0x3F));
		}
	}
	utf8[out] = '\0';
	return utf8;
}

uint32_t GetFileAttributesW(const uint16_t *file_name)
{
	char *path = to_utf8(file_name);
	struct stat link_status, target_status;
	uint32_t attributes = INVALID_FILE_ATTRIBUTES;
	if (path && lstat(path, &link_status) == 0) {
		attributes = 0;
		/* A symbolic link is this system's reparse point; it is a directory when its target is. */
		if (S_ISLNK(link_status.st_mode))
			attributes |= FILE_ATTRIBUTE_REPARSE_POINT;
		if (S_ISDIR(link_status.st_mode) || (stat(path, &target_status) == 0 && S_ISDIR(target_status.st_mode)))
			attributes |= FILE_ATTRIBUTE_DIRECTORY;
		if (!attributes)
			attributes = FILE_ATTRIBUTE_NORMAL;
	}
	free(path);
	return attributes;
}

int DeleteFileW(const uint16_t *file_name)
{
	char *path = to_utf8(file_name);
	int deleted = path && unlink(path) == 0;
	free(path);
	return deleted;
}

int RemoveDirectoryW(const uint16_t *path_name)
{
	char *path = to_utf8(path_name);
	struct stat link_status;
	int removed = 0;
	/* A link to a directory goes as a link, never as the directory it points to. */
	if (path && lstat(path, &link_status) == 0)
		removed = (S_ISLNK(link_status.st_mode) ? unlink(path) : rmdir(path)) == 0;
	free(path);
	return removed;
}

/* The handle is a file descriptor here, as .NET's SafeFileHandle holds on Linux. */
int GetFileInformationByHandle(intptr_t file, BY_HANDLE_FILE_INFORMATION *information)
{
	struct stat status;
	if (fstat((int)file, &status) != 0)
		return 0;
	memset(information, 0, sizeof *information);
	information->dwFileAttributes = S_ISDIR(status.st_mode) ? FILE_ATTRIBUTE_DIRECTORY : FILE_ATTRIBUTE_NORMAL;
	information->nNumberOfLinks = (uint32_t)status.st_nlink;
	return 1;
}
