/*
 * Stand-in for Winamp and for the two user32.dll calls that mp3.Winamp.WinampCommands makes
 * (FindWindow and SendMessage); it is neither Winamp nor Windows. Winamp's playlist is kept as a
 * text file, one entry a line, at the path that the environment variable WINAMP_PLAYLIST names:
 * clear empties it, each WM_COPYDATA appends the file path it carries, stop and play append
 * "stop" and "play".
 * Build (Mono looks for libuser32.so beside mp3.dll): gcc -shared -fPIC -o libuser32.so user32.c
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define WM_COMMAND 0x111
#define WM_COPYDATA 0x4a
#define WM_USER 0x400
#define WINAMP_CLEAR 101
#define WINAMP_PLAY 40045
#define WINAMP_STOP 40047
#define WINAMP_HANDLE 1

typedef struct
{
	void *dwData;
	int cbData;
	const char *lpData;
} COPYDATASTRUCT;

int FindWindow (const char *className, const char *windowName)
{
	return (className != NULL && strcmp (className, "Winamp v1.x") == 0) ? WINAMP_HANDLE : 0;
}

static void writePlaylist (const char *mode, const char *line)
{
	const char *path = getenv ("WINAMP_PLAYLIST");
	FILE *playlist;
	if (path == NULL || (playlist = fopen (path, mode)) == NULL)
		return;
	if (line != NULL)
		fprintf (playlist, "%s\n", line);
	fclose (playlist);
}

int SendMessage (int hwnd, int wMsg, int wParam, intptr_t lParam)
{
	if (hwnd != WINAMP_HANDLE)
		return 0;
	if (wMsg == WM_USER && (int)lParam == WINAMP_CLEAR)
		writePlaylist ("w", NULL);
	else if (wMsg == WM_COMMAND && wParam == WINAMP_STOP)
		writePlaylist ("a", "stop");
	else if (wMsg == WM_COMMAND && wParam == WINAMP_PLAY)
		writePlaylist ("a", "play");
	else if (wMsg == WM_COPYDATA)
		writePlaylist ("a", ((const COPYDATASTRUCT *)lParam)->lpData);
	return 1;
}
