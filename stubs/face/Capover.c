/*
 * Stand-in for Capover.dll, the face finder the program calls through
 * LoadLibrary("Capover") + GetProcAddress("Calculate_Find") (Face_Detect.cs). Built as an ELF
 * shared library under exactly that file name and copied beside the exe.
 *
 * It finds no face: every field of the result is -1, which AdjustmentPictureForm treats as
 * "no face" and answers with its default layout (fit into 182x170, no rotation).
 */
#define EXPORT __attribute__((visibility("default")))

/* Face_Detect.Result, in its field order; returned by value. */
typedef struct {
    int angle;
    int x;
    int y;
    int width;
    int height;
} Result;

EXPORT Result Calculate_Find(void *hBitmap, int tx, int ty, int tw, int th,
                             int leftEyeX, int rightEyeX, int eyeY)
{
    (void)hBitmap; (void)tx; (void)ty; (void)tw; (void)th;
    (void)leftEyeX; (void)rightEyeX; (void)eyeY;
    Result none = { -1, -1, -1, -1, -1 };
    return none;
}
