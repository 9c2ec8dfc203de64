/*
 * Stand-in for Windows' user32.dll, for running Installer.Core on Linux; not part of the library.
 * It holds one display with a fixed list of modes and one window, the calling process's, and
 * serves only the functions that User32.cs imports and calls.
 */
#include <stdint.h>
#include <unistd.h>

#define ENUM_CURRENT_SETTINGS (-1)
#define CDS_TEST 0x00000002
#define DISP_CHANGE_SUCCESSFUL 0
#define DISP_CHANGE_RESTART 1
#define DISP_CHANGE_FAILED (-1)
#define DISP_CHANGE_BADMODE (-2)
#define SW_HIDE 0
#define SW_SHOW 5
#define SYSTEM_METRIC_COUNT 128

/* Field for field the DEVMODE1 of User32.cs, whose strings marshal as ANSI. */
typedef struct {
	char dmDeviceName[32];
	short dmSpecVersion, dmDriverVersion, dmSize, dmDriverExtra;
	int dmFields;
	short dmOrientation, dmPaperSize, dmPaperLength, dmPaperWidth, dmScale, dmCopies, dmDefaultSource,
		dmPrintQuality, dmColor, dmDuplex, dmYResolution, dmTTOption, dmCollate;
	char dmFormName[32];
	short dmLogPixels, dmBitsPerPel;
	int dmPelsWidth, dmPelsHeight, dmDisplayFlags, dmDisplayFrequency, dmICMMethod, dmICMIntent,
		dmMediaType, dmDitherType, dmReserved1, dmReserved2, dmPanningWidth, dmPanningHeight;
} DEVMODE1;

typedef struct {
	int width, height, bits_per_pel, frequency;
} display_mode;

static const display_mode supported_modes[] = {
	{1024, 768, 32, 60}, {1280, 720, 32, 60}, {1920, 1080, 32, 60}, {2560, 1440, 32, 60}, {1920, 1080, 16, 60},
};
static const int supported_mode_count = sizeof supported_modes / sizeof supported_modes[0];
static display_mode current_mode = {1920, 1080, 32, 60};

/* The one window: any fixed nonzero value serves as its handle. */
static void *const window_handle = (void *)0x10010;
static int window_visible = 1;

static int system_metrics[SYSTEM_METRIC_COUNT];

int EnumDisplaySettings(const char *device_name, int mode_number, DEVMODE1 *dev_mode)
{
	const display_mode *mode;
	(void)device_name;
	if (mode_number == ENUM_CURRENT_SETTINGS)
		mode = &current_mode;
	else if (mode_number >= 0 && mode_number < supported_mode_count)
		mode = &supported_modes[mode_number];
	else
		return 0;
	dev_mode->dmPelsWidth = mode->width;
	dev_mode->dmPelsHeight = mode->height;
	dev_mode->dmBitsPerPel = (short)mode->bits_per_pel;
	dev_mode->dmDisplayFrequency = mode->frequency;
	return 1;
}

int ChangeDisplaySettings(DEVMODE1 *dev_mode, int flags)
{
	display_mode wanted = {dev_mode->dmPelsWidth, dev_mode->dmPelsHeight, dev_mode->dmBitsPerPel, dev_mode->dmDisplayFrequency};
	int i, depth_changed;
	if (wanted.width <= 0 || wanted.height <= 0 || wanted.bits_per_pel <= 0 || wanted.frequency <= 0)
		return DISP_CHANGE_FAILED;
	for (i = 0; i < supported_mode_count; i++) {
		const display_mode *mode = &supported_modes[i];
		if (mode->width == wanted.width && mode->height == wanted.height &&
			mode->bits_per_pel == wanted.bits_per_pel && mode->frequency == wanted.frequency)
			break;
	}
	if (i == supported_mode_count)
		return DISP_CHANGE_BADMODE;
	if (flags & CDS_TEST)
		return DISP_CHANGE_SUCCESSFUL;
	/* A new colour depth takes effect only after a restart. */
	depth_changed = wanted.bits_per_pel != current_mode.bits_per_pel;
	current_mode = wanted;
	return depth_changed ? DISP_CHANGE_RESTART : DISP_CHANGE_SUCCESSFUL;
}

void *GetForegroundWindow(void)
{
	return window_handle;
}

void *GetActiveWindow(void)
{
	return window_handle;
}

unsigned int GetWindowThreadProcessId(void *window, int *process_id)
{
	int owner = window == window_handle ? (int)getpid() : 0;
	if (process_id)
		*process_id = owner;
	/* The window belongs to the process's main thread, whose id is the process id. */
	return (unsigned int)owner;
}

int ShowWindow(void *window, int command)
{
	int was_visible;
	if (window != window_handle)
		return 0;
	was_visible = window_visible;
	if (command == SW_HIDE)
		window_visible = 0;
	else if (command == SW_SHOW)
		window_visible = 1;
	return was_visible;
}

int GetSystemMetrics(int index)
{
	return index >= 0 && index < SYSTEM_METRIC_COUNT ? system_metrics[index] : 0;
}

/* Not a user32 function: lets a test choose what GetSystemMetrics answers. */
void SetStandInSystemMetric(int index, int value)
{
	if (index >= 0 && index < SYSTEM_METRIC_COUNT)
		system_metrics[index] = value;
}
