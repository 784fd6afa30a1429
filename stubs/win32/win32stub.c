/*
 * Stand-in for the parts of the Windows API (user32.dll, gdi32.dll, kernel32.dll) that the
 * program calls through [DllImport] and that Mono on Linux does not have. The exe's App.config
 * maps those DLL names to this library (libwin32stub.so) with <dllmap>.
 *
 * What it does for real:
 *   - UpdateLayeredWindow shows the bitmap selected into the source DC as the window's whole look,
 *     on the X server through its own connection: the form's client window is redirected off
 *     screen (Composite), so Mono's painting and the child controls don't show but still take the
 *     mouse, as on Windows; the bitmap becomes the top-level window's background, and the
 *     top-level window's shape is the bitmap's visible pixels (alpha of 128 or more; X has no
 *     blending here), so elsewhere the desktop shows and clicks fall through. A thread keeps the
 *     windows shown with Show(owner) (WM_TRANSIENT_FOR) above their owner, as Windows does;
 *   - DeleteObject frees the bitmap that Mono's Bitmap.GetHbitmap() handed out (under Mono that
 *     "HBITMAP" is a libgdiplus GpBitmap, freed with GdipDisposeImage), so no frame leaks;
 *   - GetAsyncKeyState reads the mouse buttons from the X server;
 *   - LoadLibrary/GetProcAddress/FreeLibrary are dlopen/dlsym/dlclose, adding ".dll" and looking
 *     in the folder that holds this library (it is copied beside the exe) first.
 * GetDC, CreateCompatibleDC and SelectObject hand out and take back made-up handles, and the
 * gamma ramp is only remembered.
 *
 * Handles and pointers are 64-bit (IntPtr on the C# side), BOOL is int.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <poll.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <X11/Xlib.h>
#include <X11/Xatom.h>
#include <X11/Xutil.h>
#include <X11/extensions/shape.h>
#include <X11/extensions/Xcomposite.h>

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
typedef struct { int X, Y, Width, Height; } GpRect;
typedef struct { unsigned int Width, Height; int Stride; int PixelFormat; void *Scan0; uintptr_t Reserved; } BitmapData;
#define ImageLockModeRead    1
#define PixelFormat32bppARGB 0x26200A   /* B,G,R,A in memory, not premultiplied */
typedef int (*GdipDisposeImage_fn)(void *image);
typedef int (*GdipBitmapLockBits_fn)(void *bitmap, const GpRect *rect, unsigned int flags, int format, BitmapData *data);
typedef int (*GdipBitmapUnlockBits_fn)(void *bitmap, BitmapData *data);
static GdipDisposeImage_fn gdip_dispose_image;
static GdipBitmapLockBits_fn gdip_lock_bits;
static GdipBitmapUnlockBits_fn gdip_unlock_bits;
static pthread_once_t gdip_once = PTHREAD_ONCE_INIT;

static void load_gdiplus(void)
{
    void *lib = dlopen("libgdiplus.so.0", RTLD_NOW | RTLD_NOLOAD);
    if (lib == NULL)
        lib = dlopen("libgdiplus.so.0", RTLD_NOW);
    if (lib == NULL)
        lib = dlopen("libgdiplus.so", RTLD_NOW);
    if (lib == NULL)
        return;
    gdip_dispose_image = (GdipDisposeImage_fn)dlsym(lib, "GdipDisposeImage");
    gdip_lock_bits = (GdipBitmapLockBits_fn)dlsym(lib, "GdipBitmapLockBits");
    gdip_unlock_bits = (GdipBitmapUnlockBits_fn)dlsym(lib, "GdipBitmapUnlockBits");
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

/* ------------------------------------------------------------------------------------------ */
/* The X server, through a connection of our own                                               */
/* ------------------------------------------------------------------------------------------ */

static pthread_mutex_t x_lock = PTHREAD_MUTEX_INITIALIZER;
static Display *x_display;            /* our own connection, used under x_lock only */
static time_t x_last_try;             /* when opening failed, try again at most once a second */

/*
 * Mono's X error handler is process-wide; while we talk to the server ours stands in front of it,
 * notes the errors of our connection (a window Mono has just destroyed) and hands on the others.
 */
static XErrorHandler x_previous_handler;
static int x_failed;

static int on_x_error(Display *dpy, XErrorEvent *error)
{
    if (dpy == x_display) {
        x_failed = 1;
        return 0;
    }
    return x_previous_handler != NULL ? x_previous_handler(dpy, error) : 0;
}

static void x_begin(void)
{
    x_failed = 0;
    x_previous_handler = XSetErrorHandler(on_x_error);
}

/* Waits for the server's answers to our requests; false when one of them failed. */
static int x_end(void)
{
    XSync(x_display, False);
    XSetErrorHandler(x_previous_handler);
    return !x_failed;
}

/*
 * Windows keeps a window shown with Show(owner) above its owner. Here no window manager does:
 * every owned top-level window (WM_TRANSIENT_FOR) that lies below its owner is raised. Raising
 * one restacks the windows again, so a chain of owners comes into order over the next calls.
 */
static void keep_owned_above(Display *dpy)
{
    Window root, parent, *children = NULL;
    unsigned int n = 0;
    if (!XQueryTree(dpy, DefaultRootWindow(dpy), &root, &parent, &children, &n))
        return;
    for (unsigned int i = 0; i < n; i++) {           /* bottom to top */
        Window owner;
        XWindowAttributes at;
        if (!XGetTransientForHint(dpy, children[i], &owner))
            continue;
        for (unsigned int j = i + 1; j < n; j++) {
            if (children[j] == owner) {
                if (XGetWindowAttributes(dpy, children[i], &at) && at.map_state == IsViewable)
                    XRaiseWindow(dpy, children[i]);
                break;
            }
        }
    }
    if (children != NULL)
        XFree(children);
}

/* Our thread: whenever a top-level window is mapped, moved or restacked, owned ones are put back above. */
static void *watch_windows(void *unused)
{
    (void)unused;
    struct pollfd input = { ConnectionNumber(x_display), POLLIN, 0 };
    for (;;) {
        poll(&input, 1, 250);   /* the timeout also takes the events other calls read in */
        pthread_mutex_lock(&x_lock);
        int restacked = 0;
        while (XPending(x_display) > 0) {
            XEvent event;
            XNextEvent(x_display, &event);
            restacked |= event.type == MapNotify || event.type == ConfigureNotify;
        }
        if (restacked) {
            x_begin();
            keep_owned_above(x_display);
            x_end();
        }
        pthread_mutex_unlock(&x_lock);
    }
    return NULL;
}

static int open_x(void)
{
    if (x_display != NULL)
        return 1;
    time_t now = time(NULL);
    if (x_last_try != 0 && now == x_last_try)
        return 0;
    x_last_try = now;
    x_display = XOpenDisplay(NULL);
    if (x_display == NULL)
        return 0;
    XSelectInput(x_display, DefaultRootWindow(x_display), SubstructureNotifyMask);
    pthread_t watcher;
    if (pthread_create(&watcher, NULL, watch_windows, NULL) == 0)
        pthread_detach(watcher);
    return 1;
}

/* ------------------------------------------------------------------------------------------ */
/* Layered windows: UpdateLayeredWindow                                                        */
/* ------------------------------------------------------------------------------------------ */

typedef struct { int x, y; } POINT;
typedef struct { int cx, cy; } SIZE;
typedef struct { unsigned char BlendOp, BlendFlags, SourceConstantAlpha, AlphaFormat; } BLENDFUNCTION;

#define ALPHA_VISIBLE 128   /* pixels with at least this alpha belong to the window */

/* The pixels of the bitmap's rectangle as 0xAARRGGBB, row after row; NULL when unreadable. */
static uint32_t *copy_pixels(void *bitmap, int x, int y, int w, int h)
{
    pthread_once(&gdip_once, load_gdiplus);
    if (gdip_lock_bits == NULL || gdip_unlock_bits == NULL)
        return NULL;
    GpRect rect = { x, y, w, h };
    /* libgdiplus keeps private fields after the public BitmapData */
    union { BitmapData data; char room[512]; } locked;
    memset(&locked, 0, sizeof locked);
    if (gdip_lock_bits(bitmap, &rect, ImageLockModeRead, PixelFormat32bppARGB, &locked.data) != 0)
        return NULL;
    uint32_t *pixels = malloc((size_t)w * h * 4);
    for (int row = 0; pixels != NULL && row < h; row++)
        memcpy(pixels + (size_t)row * w, (char *)locked.data.Scan0 + (ptrdiff_t)row * locked.data.Stride, (size_t)w * 4);
    gdip_unlock_bits(bitmap, &locked.data);
    return pixels;
}

/* Whether the window carries the property (false when it can't be read). */
static int has_property(Display *dpy, Window window, Atom property)
{
    Atom type = None;
    int format;
    unsigned long count, after;
    unsigned char *value = NULL;
    XGetWindowProperty(dpy, window, property, 0, 1, False, AnyPropertyType, &type, &format, &count, &after, &value);
    if (value != NULL)
        XFree(value);
    return type != None;
}

/* The top-level window's background becomes the picture, placed over the client window. */
static void set_background(Display *dpy, Window top, XWindowAttributes *at, uint32_t *pixels, int w, int h)
{
    XImage *image = XCreateImage(dpy, at->visual, at->depth, ZPixmap, 0, (char *)pixels, w, h, 32, w * 4);
    if (image == NULL)
        return;
    image->byte_order = LSBFirst;   /* B,G,R,A in memory */
    Pixmap pixmap = XCreatePixmap(dpy, top, at->x + w, at->y + h, at->depth);
    GC gc = XCreateGC(dpy, pixmap, 0, NULL);
    XPutImage(dpy, pixmap, gc, image, 0, 0, at->x, at->y, w, h);
    XFreeGC(dpy, gc);
    image->data = NULL;             /* the pixels stay the caller's */
    XDestroyImage(image);
    XSetWindowBackgroundPixmap(dpy, top, pixmap);
    XFreePixmap(dpy, pixmap);
    XClearWindow(dpy, top);
}

/* The top-level window's shape: one rectangle per run of visible pixels in each row. */
static void set_shape(Display *dpy, Window top, int left, int top_y, const uint32_t *pixels, int w, int h)
{
    size_t n = 0, room = 256;
    XRectangle *rects = malloc(room * sizeof *rects);
    for (int y = 0; rects != NULL && y < h; y++) {
        const uint32_t *row = pixels + (size_t)y * w;
        for (int x = 0; x < w; x++) {
            if ((row[x] >> 24) < ALPHA_VISIBLE)
                continue;
            int start = x;
            while (x < w && (row[x] >> 24) >= ALPHA_VISIBLE)
                x++;
            if (n == room) {
                XRectangle *more = realloc(rects, (room *= 2) * sizeof *rects);
                if (more == NULL) {
                    free(rects);
                    return;
                }
                rects = more;
            }
            rects[n++] = (XRectangle){ (short)start, (short)y, (unsigned short)(x - start), 1 };
        }
    }
    if (rects == NULL)
        return;
    XShapeCombineRectangles(dpy, top, ShapeBounding, left, top_y, rects, (int)n, ShapeSet, YXBanded);
    free(rects);
}

/*
 * Under Mono the HWND is the form's client X window, a child of its top-level window. The client
 * window is redirected off screen (Composite, manual: nothing draws it), so neither Mono's
 * painting nor the child controls show, while the mouse still reaches them; what shows is the
 * top-level window's background, the picture, and its shape keeps only the visible pixels.
 */
static BOOL show_layered(Display *dpy, Window client, uint32_t *pixels, int w, int h)
{
    static Atom redirected_atom;
    if (redirected_atom == None)
        redirected_atom = XInternAtom(dpy, "_WIN32STUB_LAYERED", False);
    Window root, top, *children = NULL;
    unsigned int n = 0;
    XWindowAttributes at;
    if (!XQueryTree(dpy, client, &root, &top, &children, &n) || !XGetWindowAttributes(dpy, client, &at))
        return FALSE;
    if (children != NULL)
        XFree(children);
    if (!has_property(dpy, client, redirected_atom)) {
        XCompositeRedirectWindow(dpy, client, CompositeRedirectManual);
        XChangeProperty(dpy, client, redirected_atom, XA_CARDINAL, 32, PropModeReplace, (unsigned char *)&client, 1);
    }
    set_background(dpy, top, &at, pixels, w, h);
    set_shape(dpy, top, at.x, at.y, pixels, w, h);
    return TRUE;
}

EXPORT BOOL UpdateLayeredWindow(void *hwnd, void *hdcDst, POINT *pptDst, SIZE *psize, void *hdcSrc,
                                POINT *pptSrc, int crKey, BLENDFUNCTION *pblend, int dwFlags)
{
    (void)hdcDst; (void)pptDst; (void)crKey; (void)pblend; (void)dwFlags;
    int slot = mem_dc_slot(hdcSrc);
    if (hwnd == NULL || psize == NULL || psize->cx <= 0 || psize->cy <= 0 || slot < 0)
        return FALSE;
    pthread_mutex_lock(&dc_lock);
    void *bitmap = dc_used[slot] ? dc_selected[slot] : NULL;
    pthread_mutex_unlock(&dc_lock);
    if (bitmap == NULL || is_fake(bitmap))
        return FALSE;
    /* DeleteObject frees the bitmap right after this call: the pixels are copied first */
    uint32_t *pixels = copy_pixels(bitmap, pptSrc ? pptSrc->x : 0, pptSrc ? pptSrc->y : 0, psize->cx, psize->cy);
    if (pixels == NULL)
        return FALSE;
    BOOL ok = FALSE;
    pthread_mutex_lock(&x_lock);
    if (open_x()) {
        x_begin();
        ok = show_layered(x_display, (Window)hwnd, pixels, psize->cx, psize->cy);
        ok = x_end() && ok;
    }
    pthread_mutex_unlock(&x_lock);
    free(pixels);
    return ok;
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

#define VK_LBUTTON 0x01
#define VK_RBUTTON 0x02
#define VK_MBUTTON 0x04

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
        Window root, child;
        int rx, ry, wx, wy;
        ok = XQueryPointer(x_display, DefaultRootWindow(x_display), &root, &child, &rx, &ry, &wx, &wy, &mask);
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
