/* Stands in for the Windows user32.dll, kernel32.dll and gdi32.dll entries the project imports
 * (GlobalHotKeys, WindowInfo, WindowUtil, Editor, ScreenCapture), for Mono on Linux. The clipboard
 * is this display's X11 clipboard, read through Debian's xclip; the rest answers as Windows does
 * when there is nothing to report: no windows and no foreground window, a display with nothing on
 * it. Mapped by the <dllmap>s that win32stub.targets writes next to each assembly. Built with:
 * gcc -shared -fPIC ... -lgdiplus */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <iconv.h>
#include <poll.h>
#include <spawn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/wait.h>
#include <unistd.h>

typedef void *HANDLE;

/* ---- user32: hot keys. A key combination belongs to one registration at a time. ---- */

#define MAX_HOTKEYS 64
static struct { HANDLE hwnd; int id; unsigned mods; unsigned vk; int used; } hotkeys[MAX_HOTKEYS];

int RegisterHotKey(HANDLE hwnd, int id, unsigned mods, unsigned vk)
{
	int i, free_slot = -1;
	for (i = 0; i < MAX_HOTKEYS; i++) {
		if (!hotkeys[i].used) {
			if (free_slot < 0)
				free_slot = i;
		} else if (hotkeys[i].mods == mods && hotkeys[i].vk == vk) {
			return 0;
		}
	}
	if (free_slot < 0)
		return 0;
	hotkeys[free_slot].hwnd = hwnd;
	hotkeys[free_slot].id = id;
	hotkeys[free_slot].mods = mods;
	hotkeys[free_slot].vk = vk;
	hotkeys[free_slot].used = 1;
	return 1;
}

int UnregisterHotKey(HANDLE hwnd, int id)
{
	int i;
	for (i = 0; i < MAX_HOTKEYS; i++) {
		if (hotkeys[i].used && hotkeys[i].hwnd == hwnd && hotkeys[i].id == id) {
			hotkeys[i].used = 0;
			return 1;
		}
	}
	return 0;
}

/* ---- user32: windows. There are no other windows, so no handle names one. ---- */

HANDLE GetForegroundWindow(void)
{
	return NULL;
}

int SetForegroundWindow(HANDLE hwnd)
{
	return hwnd != NULL;
}

int AllowSetForegroundWindow(int processId)
{
	return 1;
}

int GetWindowTextLength(HANDLE hwnd)
{
	return 0;
}

int GetWindowText(HANDLE hwnd, char *text, int count)
{
	if (count > 0)
		text[0] = 0;
	return 0;
}

int GetClassName(HANDLE hwnd, char *text, int count)
{
	if (count > 0)
		text[0] = 0;
	return 0;
}

/* ---- user32: the clipboard, this display's X11 CLIPBOARD selection, read through Debian's xclip.
 * Registered formats get ids from 0xC000 on, the same id for the same name in any case. "HTML
 * Format", the one format the code asks for, is the selection's text/html in Windows' HTML
 * clipboard layout. ---- */

#define MAX_FORMATS 64
static char formats[MAX_FORMATS][256];
static int format_count;

unsigned RegisterClipboardFormatA(const char *name)
{
	int i;
	for (i = 0; i < format_count; i++) {
		if (strcasecmp(formats[i], name) == 0)
			return 0xC000 + i;
	}
	if (format_count == MAX_FORMATS || strlen(name) >= sizeof formats[0])
		return 0;
	strcpy(formats[format_count], name);
	return 0xC000 + format_count++;
}

/* What xclip printed for one target of the selection, NUL-terminated, or NULL when the owner gave
 * nothing or no answer for a second. The owner may be this program, whose UI thread waits here and
 * cannot answer (Mono's own Clipboard): then the clipboard seems empty, and xclip is left to take
 * the answer the owner gives later (had it gone, that answer would be an X error), and reaped then. */
#define MAX_STRAYS 16
static pid_t strays[MAX_STRAYS];

static char *xclip(const char *target, size_t *size)
{
	char *argv[] = { "xclip", "-o", "-selection", "clipboard", "-t", (char *)target, NULL };
	posix_spawn_file_actions_t actions;
	struct pollfd out;
	char *data = NULL;
	size_t n = 0;
	ssize_t got = -1;
	pid_t pid;
	int fds[2], i;

	for (i = 0; i < MAX_STRAYS; i++)
		if (strays[i] != 0 && waitpid(strays[i], NULL, WNOHANG) != 0)
			strays[i] = 0;
	if (pipe2(fds, O_CLOEXEC) != 0)
		return NULL;
	posix_spawn_file_actions_init(&actions);
	posix_spawn_file_actions_adddup2(&actions, fds[1], 1);
	posix_spawn_file_actions_addopen(&actions, 2, "/dev/null", O_WRONLY, 0);
	if (posix_spawnp(&pid, "xclip", &actions, NULL, argv, environ) != 0)
		pid = 0;
	posix_spawn_file_actions_destroy(&actions);
	close(fds[1]);
	out.fd = fds[0];
	out.events = POLLIN;
	while (pid != 0) {
		int ready = poll(&out, 1, 1000);
		if (ready < 0 && errno == EINTR)
			continue;
		if (ready <= 0)
			break;
		data = realloc(data, n + 4096 + 1);
		got = read(fds[0], data + n, 4096);
		if (got < 0 && errno == EINTR)
			continue;
		if (got <= 0)
			break;
		n += got;
	}
	close(fds[0]);
	if (pid != 0 && got != 0) {
		for (i = 0; i < MAX_STRAYS && strays[i] != 0; i++)
			;
		if (i < MAX_STRAYS)
			strays[i] = pid;
	} else if (pid != 0) {
		while (waitpid(pid, NULL, 0) < 0 && errno == EINTR)
			;
	}
	if (got != 0 || n == 0) {
		free(data);
		return NULL;
	}
	data[n] = 0;
	*size = n;
	return data;
}

static const char *target_of(unsigned format)
{
	if (format >= 0xC000 && format < 0xC000 + format_count && strcasecmp(formats[format - 0xC000], "HTML Format") == 0)
		return "text/html";
	return NULL;
}

/* Whether the selection offers the target, by the list the owner gives for TARGETS. */
static int offered(const char *target)
{
	size_t size, len = target ? strlen(target) : 0;
	char *targets = target ? xclip("TARGETS", &size) : NULL, *line = targets;
	int found = 0;
	while (line != NULL && !found) {
		found = strncmp(line, target, len) == 0 && (line[len] == '\n' || line[len] == 0);
		line = strchr(line, '\n');
		if (line != NULL)
			line++;
	}
	free(targets);
	return found;
}

int IsClipboardFormatAvailable(unsigned format)
{
	return offered(target_of(format));
}

/* Data handed out stays the clipboard's, as on Windows, until the clipboard is closed. */
struct block {
	struct block *next;
	size_t size;
	char data[];
};
static struct block *blocks;

int OpenClipboard(HANDLE owner)
{
	return 1;
}

int CloseClipboard(void)
{
	while (blocks != NULL) {
		struct block *next = blocks->next;
		free(blocks);
		blocks = next;
	}
	return 1;
}

static struct block *new_block(size_t size)
{
	struct block *b = calloc(1, sizeof *b + size);
	b->next = blocks;
	b->size = size;
	blocks = b;
	return b;
}

/* Text in one encoding as a block in another, ending in a NUL of the new encoding. */
static struct block *converted(const char *from, const char *to, char *in, size_t size)
{
	size_t room = size * 4 + 4, left = room;
	struct block *b = new_block(room);
	char *out = b->data;
	iconv_t cd = iconv_open(to, from);
	iconv(cd, &in, &size, &out, &left);
	iconv_close(cd);
	b->size = room - left + 1;
	return b;
}

/* Text as its HTML, in the layout of Windows' "HTML Format": a header of byte offsets into the
 * block, where the HTML starts and ends and where the copied part (the fragment) does, then the
 * HTML with the fragment between <!--StartFragment--> and <!--EndFragment-->. Where the owner
 * marks no fragment, what is within <body>, or else all of it, was copied. SourceURL is the page
 * Firefox copied from. */
static struct block *html_format(char *html, size_t size)
{
	static const char header[] = "Version:0.9\r\nStartHTML:%010zu\r\nEndHTML:%010zu\r\n"
		"StartFragment:%010zu\r\nEndFragment:%010zu\r\n%s%s%s";
	static const char start_mark[] = "<!--StartFragment-->", end_mark[] = "<!--EndFragment-->";
	char *start = strstr(html, start_mark), *end = start ? strstr(start, end_mark) : NULL;
	char *url = NULL, *marked = NULL, *p;
	size_t url_size, head = 0;
	struct block *b;

	if (start == NULL || end == NULL) {
		start = html;
		if ((p = strcasestr(html, "<body")) != NULL && strchr(p, '>') != NULL)
			start = strchr(p, '>') + 1;
		end = html + size;
		for (p = start; (p = strcasestr(p, "</body")) != NULL; p++)
			end = p;
		marked = malloc(size + strlen(start_mark) + strlen(end_mark) + 1);
		size = sprintf(marked, "%.*s%s%.*s%s%s", (int)(start - html), html, start_mark, (int)(end - start), start, end_mark, end);
		end = marked + (end - html) + strlen(start_mark);
		start = marked + (start - html);
		html = marked;
	}
	if (offered("text/x-moz-url-priv") && (p = xclip("text/x-moz-url-priv", &url_size)) != NULL) {
		url = converted("UTF-16LE", "UTF-8", p, url_size)->data;
		url[strcspn(url, "\r\n")] = 0;
		free(p);
	}
	head = snprintf(NULL, 0, header, head, head, head, head, url ? "SourceURL:" : "", url ? url : "", url ? "\r\n" : "");
	b = new_block(head + size + 1);
	sprintf(b->data, header, head, head + size, head + (start - html) + strlen(start_mark), head + (end - html),
		url ? "SourceURL:" : "", url ? url : "", url ? "\r\n" : "");
	memcpy(b->data + head, html, size + 1);
	free(marked);
	return b;
}

HANDLE GetClipboardData(unsigned format)
{
	const char *target = target_of(format);
	size_t size;
	char *data = target ? xclip(target, &size) : NULL;
	struct block *b;
	if (data == NULL)
		return NULL;
	b = html_format(data, size);
	free(data);
	return b;
}

/* ---- kernel32: global memory, the blocks the clipboard hands out. Their data does not move, so
 * locking is taking its address. ---- */

HANDLE GlobalLock(HANDLE mem)
{
	return mem ? ((struct block *)mem)->data : NULL;
}

uintptr_t GlobalSize(HANDLE mem)
{
	return mem ? ((struct block *)mem)->size : 0;
}

int GlobalUnlock(HANDLE mem)
{
	return 0;
}

/* ---- gdi32: the display. Under Mono a device context is a libgdiplus Graphics (what
 * Graphics.GetHdc returns and Graphics.FromHdc takes), so the display's is one on a blank
 * bitmap; there is nothing on the display, so what is copied from it is opaque black. ---- */

typedef void GpImage;
typedef void GpGraphics;
extern int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, void *scan0, GpImage **bitmap);
extern int GdipGetImageGraphicsContext(GpImage *image, GpGraphics **graphics);
extern int GdipCreateSolidFill(unsigned argb, void **brush);
extern int GdipFillRectangleI(GpGraphics *graphics, void *brush, int x, int y, int width, int height);
extern int GdipDeleteBrush(void *brush);
extern int GdipGetDC(GpGraphics *graphics, HANDLE *hdc);
extern int GdipReleaseDC(GpGraphics *graphics, HANDLE hdc);

#define PixelFormat32bppARGB 0x26200A

HANDLE CreateDC(const char *driver, const char *device, const char *output, void *initData)
{
	GpImage *bitmap;
	GpGraphics *graphics;
	if (GdipCreateBitmapFromScan0(1, 1, 0, PixelFormat32bppARGB, NULL, &bitmap) != 0)
		return NULL;
	if (GdipGetImageGraphicsContext(bitmap, &graphics) != 0)
		return NULL;
	return graphics;
}

int BitBlt(HANDLE dest, int x, int y, int width, int height, HANDLE src, int srcX, int srcY, int rop)
{
	void *black;
	HANDLE hdc;
	if (dest == NULL || src == NULL || GdipCreateSolidFill(0xFF000000, &black) != 0)
		return 0;
	/* A Graphics handed out as a device context takes no drawing until it is released. */
	GdipReleaseDC(dest, dest);
	GdipFillRectangleI(dest, black, x, y, width, height);
	GdipGetDC(dest, &hdc);
	GdipDeleteBrush(black);
	return 1;
}
