/* Stands in for the Windows user32.dll, kernel32.dll and gdi32.dll entries the project imports
 * (GlobalHotKeys, WindowInfo, WindowUtil, Editor, ScreenCapture), for Mono on Linux. Each answers
 * as Windows does when there is nothing to report: no windows and no foreground window, an empty
 * clipboard, no global memory, a display with nothing on it. Mapped by the <dllmap>s that
 * win32stub.targets writes next to each assembly. Built with: gcc -shared -fPIC ... -lgdiplus */
#include <stdint.h>
#include <string.h>
#include <strings.h>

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

/* ---- user32: the clipboard, always empty. Registered formats get ids from 0xC000 on, the
 * same id for the same name in any case. ---- */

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

int IsClipboardFormatAvailable(unsigned format)
{
	return 0;
}

int OpenClipboard(HANDLE owner)
{
	return 1;
}

int CloseClipboard(void)
{
	return 1;
}

HANDLE GetClipboardData(unsigned format)
{
	return NULL;
}

/* ---- kernel32: global memory. Nothing here hands out global memory, so no handle is valid. ---- */

HANDLE GlobalLock(HANDLE mem)
{
	return NULL;
}

uintptr_t GlobalSize(HANDLE mem)
{
	return 0;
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
