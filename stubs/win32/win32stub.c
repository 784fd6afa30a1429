/*
 * Stand-in for the parts of the Windows API (user32.dll, gdi32.dll, kernel32.dll) that the
 * program calls through [DllImport] and that Mono on Linux does not have. The exe's App.config
 * maps those DLL names to this library (libwin32stub.so) with <dllmap>.
 *
 * It draws nothing: the layered-window calls (GetDC ... UpdateLayeredWindow ... DeleteDC) only
 * hand out and take back fake handles, and the gamma ramp is only remembered. What it does for
 * real:
 *   - DeleteObject frees the bitmap that Mono's Bitmap.GetHbitmap() handed out (under Mono that
 *     "HBITMAP" is a libgdiplus GpBitmap, freed with GdipDisposeImage), so no frame leaks;
 *   - GetAsyncKeyState reads the mouse buttons from the X server (libX11 loaded at first use);
 *   - LoadLibrary/GetProcAddress/FreeLibrary are dlopen/dlsym/dlclose, adding ".dll" and looking
 *     in the folder that holds this library (it is copied beside the exe) first.
 *
 * Handles and pointers are 64-bit (IntPtr on the C# side), BOOL is int.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define EXPORT __attribute__((visibility("default")))

typedef int BOOL;
#define TRUE 1
#define FALSE 0

/* ------------------------------------------------------------------------------------------ */
/* Fake GDI handles                                                                            */
/* ------------------------------------------------------------------------------------------ */

/*
 * Every handle this library makes up lies below FAKE_LIMIT. No heap or mapped address of a
 * Linux process is that low (vm.mmap_min_addr is at least 4096, and malloc/mmap never hand out
 * the first 64 KiB), so DeleteObject can tell a made-up handle from a libgdiplus GpBitmap.
 */
#define FAKE_LIMIT      ((uintptr_t)0x10000)
#define SCREEN_DC       ((void *)(uintptr_t)0x0DC0)   /* what GetDC hands out               */
#define STOCK_BITMAP    ((void *)(uintptr_t)0x0B00)   /* the 1x1 bitmap a new memory DC holds */
#define SHARED_MEM_DC   ((void *)(uintptr_t)0x1FFF)   /* used only when every slot is taken  */
#define MEM_DC_BASE     ((uintptr_t)0x2000)           /* memory DCs: MEM_DC_BASE + slot      */
#define MEM_DC_SLOTS    1024

static pthread_mutex_t dc_lock = PTHREAD_MUTEX_INITIALIZER;
static unsigned char dc_used[MEM_DC_SLOTS];
static void *dc_selected[MEM_DC_SLOTS];   /* the object selected into each memory DC */

static int is_fake(void *h)
{
    return (uintptr_t)h < FAKE_LIMIT;
}

static int mem_dc_slot(void *hdc)
{
    uintptr_t v = (uintptr_t)hdc;
    if (v >= MEM_DC_BASE && v < MEM_DC_BASE + MEM_DC_SLOTS)
        return (int)(v - MEM_DC_BASE);
    return -1;
}

EXPORT void *GetDC(void *hwnd)
{
    (void)hwnd;
    return SCREEN_DC;
}

EXPORT int ReleaseDC(void *hwnd, void *hdc)
{
    (void)hwnd;
    return hdc != NULL;
}

EXPORT void *CreateCompatibleDC(void *hdc)
{
    (void)hdc;
    void *result = SHARED_MEM_DC;
    pthread_mutex_lock(&dc_lock);
    for (int i = 0; i < MEM_DC_SLOTS; i++) {
        if (!dc_used[i]) {
            dc_used[i] = 1;
            dc_selected[i] = STOCK_BITMAP;
            result = (void *)(MEM_DC_BASE + (uintptr_t)i);
            break;
        }
    }
    pthread_mutex_unlock(&dc_lock);
    return result;
}

EXPORT BOOL DeleteDC(void *hdc)
{
    int slot = mem_dc_slot(hdc);
    if (slot >= 0) {
        pthread_mutex_lock(&dc_lock);
        int was_used = dc_used[slot];
        dc_used[slot] = 0;
        dc_selected[slot] = NULL;
        pthread_mutex_unlock(&dc_lock);
        return was_used;
    }
    return hdc == SHARED_MEM_DC;
}

/* Returns the object that was selected into the DC before (the stock bitmap for a new DC). */
EXPORT void *SelectObject(void *hdc, void *hobj)
{
    if (hdc == NULL || hobj == NULL)
        return NULL;
    int slot = mem_dc_slot(hdc);
    if (slot < 0)
        return STOCK_BITMAP;
    pthread_mutex_lock(&dc_lock);
    void *previous = dc_used[slot] ? dc_selected[slot] : NULL;
    if (dc_used[slot])
        dc_selected[slot] = hobj;
    pthread_mutex_unlock(&dc_lock);
    return previous;
}

/* libgdiplus, which Mono has already loaded for System.Drawing. */
typedef int (*GdipDisposeImage_fn)(void *image);
static GdipDisposeImage_fn gdip_dispose_image;
static pthread_once_t gdip_once = PTHREAD_ONCE_INIT;

static void load_gdiplus(void)
{
    void *lib = dlopen("libgdiplus.so.0", RTLD_NOW | RTLD_NOLOAD);
    if (lib == NULL)
        lib = dlopen("libgdiplus.so.0", RTLD_NOW);
    if (lib == NULL)
        lib = dlopen("libgdiplus.so", RTLD_NOW);
    if (lib != NULL)
        gdip_dispose_image = (GdipDisposeImage_fn)dlsym(lib, "GdipDisposeImage");
}

/*
 * Frees what Bitmap.GetHbitmap() handed out. Under Mono that handle is a GpBitmap made by
 * GdipCreateHBITMAPFromBitmap. Made-up handles (DCs, the stock bitmap) and NULL are not freed.
 */
EXPORT BOOL DeleteObject(void *hobj)
{
    if (hobj == NULL)
        return FALSE;
    if (is_fake(hobj))
        return TRUE;
    pthread_once(&gdip_once, load_gdiplus);
    if (gdip_dispose_image == NULL)
        return FALSE;
    return gdip_dispose_image(hobj) == 0 /* Ok */;
}

typedef struct { int x, y; } POINT;
typedef struct { int cx, cy; } SIZE;
typedef struct { unsigned char BlendOp, BlendFlags, SourceConstantAlpha, AlphaFormat; } BLENDFUNCTION;

/* Draws nothing: the window keeps whatever Mono paints in it. */
EXPORT BOOL UpdateLayeredWindow(void *hwnd, void *hdcDst, POINT *pptDst, SIZE *psize, void *hdcSrc,
                                POINT *pptSrc, int crKey, BLENDFUNCTION *pblend, int dwFlags)
{
    (void)hwnd; (void)hdcDst; (void)pptDst; (void)psize; (void)hdcSrc;
    (void)pptSrc; (void)crKey; (void)pblend; (void)dwFlags;
    return TRUE;
}

/* ------------------------------------------------------------------------------------------ */
/* Gamma ramp: remembered, never applied                                                       */
/* ------------------------------------------------------------------------------------------ */

/* The RAMP struct of PhotoGarph.cs: Red, Green, Blue, 256 16-bit entries each, inline. */
#define RAMP_ENTRIES (3 * 256)
static pthread_mutex_t ramp_lock = PTHREAD_MUTEX_INITIALIZER;
static unsigned short current_ramp[RAMP_ENTRIES];
static int ramp_set;

EXPORT int GetDeviceGammaRamp(void *hdc, void *ramp)
{
    (void)hdc;
    if (ramp == NULL)
        return FALSE;
    unsigned short *out = ramp;
    pthread_mutex_lock(&ramp_lock);
    if (ramp_set) {
        memcpy(out, current_ramp, sizeof current_ramp);
    } else {
        for (int i = 0; i < RAMP_ENTRIES; i++)
            out[i] = (unsigned short)((i % 256) * 257);   /* identity: 0 .. 65535 */
    }
    pthread_mutex_unlock(&ramp_lock);
    return TRUE;
}

EXPORT int SetDeviceGammaRamp(void *hdc, void *ramp)
{
    (void)hdc;
    if (ramp == NULL)
        return FALSE;
    pthread_mutex_lock(&ramp_lock);
    memcpy(current_ramp, ramp, sizeof current_ramp);
    ramp_set = 1;
    pthread_mutex_unlock(&ramp_lock);
    return TRUE;
}

/* ------------------------------------------------------------------------------------------ */
/* GetAsyncKeyState: the mouse buttons, read from the X server                                 */
/* ------------------------------------------------------------------------------------------ */

/* The few Xlib declarations needed, so that no -dev package is needed to build. */
typedef struct _XDisplay Display;
typedef unsigned long XWindow;
typedef Display *(*XOpenDisplay_fn)(const char *name);
typedef XWindow (*XDefaultRootWindow_fn)(Display *dpy);
typedef int (*XQueryPointer_fn)(Display *dpy, XWindow w, XWindow *root, XWindow *child,
                                int *root_x, int *root_y, int *win_x, int *win_y,
                                unsigned int *mask);
#define Button1Mask (1u << 8)
#define Button2Mask (1u << 9)
#define Button3Mask (1u << 10)

#define VK_LBUTTON 0x01
#define VK_RBUTTON 0x02
#define VK_MBUTTON 0x04

static pthread_mutex_t x_lock = PTHREAD_MUTEX_INITIALIZER;
static Display *x_display;            /* our own connection, used under x_lock only */
static XQueryPointer_fn x_query_pointer;
static XWindow x_root;
static time_t x_last_try;             /* when opening failed, try again at most once a second */

static int open_x(void)
{
    if (x_display != NULL)
        return 1;
    time_t now = time(NULL);
    if (x_last_try != 0 && now == x_last_try)
        return 0;
    x_last_try = now;
    static void *libx11;
    if (libx11 == NULL)
        libx11 = dlopen("libX11.so.6", RTLD_NOW | RTLD_LOCAL);
    if (libx11 == NULL)
        return 0;
    XOpenDisplay_fn open_display = (XOpenDisplay_fn)dlsym(libx11, "XOpenDisplay");
    XDefaultRootWindow_fn default_root = (XDefaultRootWindow_fn)dlsym(libx11, "XDefaultRootWindow");
    x_query_pointer = (XQueryPointer_fn)dlsym(libx11, "XQueryPointer");
    if (open_display == NULL || default_root == NULL || x_query_pointer == NULL)
        return 0;
    Display *dpy = open_display(NULL);
    if (dpy == NULL)
        return 0;
    x_root = default_root(dpy);
    x_display = dpy;
    return 1;
}

/* 0x8000 when the button is down now; 0 otherwise, for other keys, or without a display. */
EXPORT short GetAsyncKeyState(int vkey)
{
    unsigned int wanted;
    switch (vkey) {
    case VK_LBUTTON: wanted = Button1Mask; break;
    case VK_RBUTTON: wanted = Button3Mask; break;
    case VK_MBUTTON: wanted = Button2Mask; break;
    default: return 0;
    }
    unsigned int mask = 0;
    int ok = 0;
    pthread_mutex_lock(&x_lock);
    if (open_x()) {
        XWindow root, child;
        int rx, ry, wx, wy;
        ok = x_query_pointer(x_display, x_root, &root, &child, &rx, &ry, &wx, &wy, &mask);
    }
    pthread_mutex_unlock(&x_lock);
    return (ok && (mask & wanted)) ? (short)0x8000 : 0;
}

/* ------------------------------------------------------------------------------------------ */
/* Windows of other programs: there are none here                                              */
/* ------------------------------------------------------------------------------------------ */

EXPORT void *FindWindow(const char *className, const char *windowName)
{
    (void)className; (void)windowName;
    return NULL;
}

EXPORT void *FindWindowA(const char *className, const char *windowName)
{
    return FindWindow(className, windowName);
}

EXPORT void *FindWindowW(const unsigned short *className, const unsigned short *windowName)
{
    (void)className; (void)windowName;
    return NULL;
}

/* Returns whether the window was visible before: no window here ever is. */
EXPORT BOOL ShowWindow(void *hwnd, int nCmdShow)
{
    (void)hwnd; (void)nCmdShow;
    return FALSE;
}

EXPORT BOOL SetWindowPos(void *hwnd, void *hwndInsertAfter, int x, int y, int cx, int cy,
                         unsigned int flags)
{
    (void)hwndInsertAfter; (void)x; (void)y; (void)cx; (void)cy; (void)flags;
    return hwnd != NULL;
}

/* ------------------------------------------------------------------------------------------ */
/* kernel32: LoadLibrary / GetProcAddress / FreeLibrary over dlopen / dlsym / dlclose          */
/* ------------------------------------------------------------------------------------------ */

/* The folder holding this library, with a trailing '/', or "" when unknown. */
static char stub_dir[4096];
static pthread_once_t stub_dir_once = PTHREAD_ONCE_INIT;

static void find_stub_dir(void)
{
    Dl_info info;
    if (dladdr((void *)&find_stub_dir, &info) && info.dli_fname != NULL) {
        const char *slash = strrchr(info.dli_fname, '/');
        if (slash != NULL && (size_t)(slash - info.dli_fname + 1) < sizeof stub_dir) {
            memcpy(stub_dir, info.dli_fname, (size_t)(slash - info.dli_fname + 1));
            stub_dir[slash - info.dli_fname + 1] = '\0';
        }
    }
}

/* Windows rules: no extension in the file part means ".dll"; a trailing '.' means none. */
static char *windows_name(const char *name)
{
    size_t n = strlen(name);
    char *s = malloc(n + 5);
    if (s == NULL)
        return NULL;
    for (size_t i = 0; i <= n; i++)
        s[i] = name[i] == '\\' ? '/' : name[i];
    const char *file = strrchr(s, '/');
    file = file ? file + 1 : s;
    if (n > 0 && s[n - 1] == '.')
        s[n - 1] = '\0';
    else if (strchr(file, '.') == NULL)
        strcat(s, ".dll");
    return s;
}

EXPORT void *LoadLibrary(const char *name)
{
    if (name == NULL || *name == '\0')
        return NULL;
    char *full = windows_name(name);
    if (full == NULL)
        return NULL;
    void *handle = NULL;
    if (strchr(full, '/') == NULL) {
        pthread_once(&stub_dir_once, find_stub_dir);
        if (stub_dir[0] != '\0') {
            char *path = malloc(strlen(stub_dir) + strlen(full) + 1);
            if (path != NULL) {
                strcpy(path, stub_dir);
                strcat(path, full);
                handle = dlopen(path, RTLD_NOW | RTLD_LOCAL);
                free(path);
            }
        }
    }
    if (handle == NULL)
        handle = dlopen(full, RTLD_NOW | RTLD_LOCAL);
    if (handle == NULL && strcmp(full, name) != 0)
        handle = dlopen(name, RTLD_NOW | RTLD_LOCAL);
    free(full);
    return handle;
}

EXPORT void *LoadLibraryA(const char *name)
{
    return LoadLibrary(name);
}

/* For a CharSet.Unicode declaration: UTF-16 in, converted to UTF-8. */
EXPORT void *LoadLibraryW(const unsigned short *name)
{
    if (name == NULL)
        return NULL;
    size_t n = 0;
    while (name[n] != 0)
        n++;
    char *utf8 = malloc(n * 3 + 1), *o = utf8;
    if (utf8 == NULL)
        return NULL;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = name[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && name[i + 1] >= 0xDC00 && name[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (name[++i] - 0xDC00);
        if (c < 0x80) {
            *o++ = (char)c;
        } else if (c < 0x800) {
            *o++ = (char)(0xC0 | (c >> 6));
            *o++ = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            *o++ = (char)(0xE0 | (c >> 12));
            *o++ = (char)(0x80 | ((c >> 6) & 0x3F));
            *o++ = (char)(0x80 | (c & 0x3F));
        } else {
            *o++ = (char)(0xF0 | (c >> 18));
            *o++ = (char)(0x80 | ((c >> 12) & 0x3F));
            *o++ = (char)(0x80 | ((c >> 6) & 0x3F));
            *o++ = (char)(0x80 | (c & 0x3F));
        }
    }
    *o = '\0';
    void *handle = LoadLibrary(utf8);
    free(utf8);
    return handle;
}

EXPORT void *GetProcAddress(void *module, const char *procName)
{
    if (module == NULL || procName == NULL)
        return NULL;
    return dlsym(module, procName);
}

EXPORT BOOL FreeLibrary(void *module)
{
    if (module == NULL)
        return FALSE;
    return dlclose(module) == 0;
}
