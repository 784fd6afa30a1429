/*
 * Stand-in for VedioCapture.dll, the webcam DLL of the program (name spelled "Vedio" as the
 * program spells it). Built as an ELF shared library under exactly that file name and copied
 * beside the exe: PhotoGarph loads it both by [DllImport("VedioCapture.dll")] (SetCameraID,
 * SaveBmp) and through LoadLibrary("VedioCapture") + GetProcAddress (GetCameraList,
 * StartCamera, CloseCamera).
 *
 * The "camera" is a picture file named by the environment setting CAMERA_PICTURE: there is a
 * camera while that file exists, and taking a photo delivers that picture. There is no live
 * preview: StartCamera draws nothing into the panel it is given.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

#define EXPORT __attribute__((visibility("default")))

#define CAMERA_HANDLE ((void *)(uintptr_t)0xCA01)   /* what StartCamera hands out */

static const char *camera_picture(void)
{
    const char *path = getenv("CAMERA_PICTURE");
    struct stat st;
    if (path == NULL || *path == '\0' || stat(path, &st) != 0 || !S_ISREG(st.st_mode))
        return NULL;
    return path;
}

/*
 * '|'-separated camera names, "" when there is none. The string is malloc'ed on each call:
 * when the caller marshals the return as a string, Mono frees the native buffer (g_free, which
 * is free()) as the .NET rule for returned strings says; a caller that takes an IntPtr may free
 * it with Marshal.FreeHGlobal.
 */
EXPORT char *GetCameraList(void)
{
    return strdup(camera_picture() != NULL ? "Stand-in camera|" : "");
}

/* 0 = the camera was chosen (PhotoGarph treats any other value as failure). */
EXPORT int SetCameraID(int id)
{
    return (id == 0 && camera_picture() != NULL) ? 0 : 1;
}

/* The capture "window": a non-zero handle when there is a camera, else NULL. Draws nothing. */
EXPORT void *StartCamera(void *hwndParent)
{
    (void)hwndParent;
    return camera_picture() != NULL ? CAMERA_HANDLE : NULL;
}

EXPORT void CloseCamera(void *capture)
{
    (void)capture;
}

/* ------------------------------------------------------------------------------------------ */
/* SaveBmp: the picture as a libgdiplus bitmap                                                 */
/* ------------------------------------------------------------------------------------------ */

typedef struct {
    uint32_t GdiplusVersion;
    void *DebugEventCallback;
    int SuppressBackgroundThread;
    int SuppressExternalCodecs;
} GdiplusStartupInput;

typedef int (*GdipCreateBitmapFromFile_fn)(const uint16_t *filename, void **bitmap);
typedef int (*GdiplusStartup_fn)(uintptr_t *token, const GdiplusStartupInput *input, void *output);
#define GDIP_OK 0
#define GDIP_NOT_INITIALIZED 18

static GdipCreateBitmapFromFile_fn create_bitmap_from_file;
static GdiplusStartup_fn gdiplus_startup;
static pthread_once_t gdip_once = PTHREAD_ONCE_INIT;

static void load_gdiplus(void)
{
    /* Mono has normally loaded it already for System.Drawing. */
    void *lib = dlopen("libgdiplus.so.0", RTLD_NOW | RTLD_NOLOAD);
    if (lib == NULL)
        lib = dlopen("libgdiplus.so.0", RTLD_NOW);
    if (lib == NULL)
        lib = dlopen("libgdiplus.so", RTLD_NOW);
    if (lib == NULL)
        return;
    create_bitmap_from_file = (GdipCreateBitmapFromFile_fn)dlsym(lib, "GdipCreateBitmapFromFile");
    gdiplus_startup = (GdiplusStartup_fn)dlsym(lib, "GdiplusStartup");
}

/* UTF-8 to NUL-terminated UTF-16 (gunichar2), as libgdiplus takes file names. */
static uint16_t *utf8_to_utf16(const char *s)
{
    size_t n = strlen(s);
    uint16_t *out = malloc((n + 1) * sizeof *out), *o = out;
    if (out == NULL)
        return NULL;
    const unsigned char *p = (const unsigned char *)s;
    while (*p) {
        uint32_t c;
        int extra;
        if (*p < 0x80) { c = *p; extra = 0; }
        else if ((*p & 0xE0) == 0xC0) { c = *p & 0x1F; extra = 1; }
        else if ((*p & 0xF0) == 0xE0) { c = *p & 0x0F; extra = 2; }
        else if ((*p & 0xF8) == 0xF0) { c = *p & 0x07; extra = 3; }
        else { free(out); return NULL; }
        p++;
        for (int i = 0; i < extra; i++, p++) {
            if ((*p & 0xC0) != 0x80) { free(out); return NULL; }
            c = (c << 6) | (*p & 0x3F);
        }
        if (c >= 0x10000) {
            c -= 0x10000;
            *o++ = (uint16_t)(0xD800 + (c >> 10));
            *o++ = (uint16_t)(0xDC00 + (c & 0x3FF));
        } else {
            *o++ = (uint16_t)c;
        }
    }
    *o = 0;
    return out;
}

/*
 * Takes the photo. With the file name "-1" (the only one the program passes) the real DLL
 * returns a bitmap handle instead of writing a file; here every name does that and nothing is
 * written. The handle is a libgdiplus GpBitmap, which is what Mono's Image.FromHbitmap expects
 * (it copies it). NULL when there is no picture or it cannot be read.
 */
EXPORT void *SaveBmp(void *capture, const char *fileName)
{
    (void)capture; (void)fileName;
    const char *path = camera_picture();
    if (path == NULL)
        return NULL;
    pthread_once(&gdip_once, load_gdiplus);
    if (create_bitmap_from_file == NULL)
        return NULL;
    uint16_t *wpath = utf8_to_utf16(path);
    if (wpath == NULL)
        return NULL;
    void *bitmap = NULL;
    int status = create_bitmap_from_file(wpath, &bitmap);
    if (status == GDIP_NOT_INITIALIZED && gdiplus_startup != NULL) {
        /* Only when System.Drawing has not started libgdiplus yet. */
        GdiplusStartupInput input = { 1, NULL, 0, 0 };
        uintptr_t token = 0;
        if (gdiplus_startup(&token, &input, NULL) == GDIP_OK)
            status = create_bitmap_from_file(wpath, &bitmap);
    }
    free(wpath);
    return status == GDIP_OK ? bitmap : NULL;
}
