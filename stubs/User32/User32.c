/* Stand-in for the one call of Windows' User32.dll that DirectorScript makes: no part of the game.
   The host presses a key with SetAsyncKeyState; GetAsyncKeyState reports it once, as Windows does
   with bit 0 (pressed since the last call), and clears that bit. */
static short keys[256];

short GetAsyncKeyState(int vKey)
{
    short state = keys[vKey & 255];
    keys[vKey & 255] &= ~1;
    return state;
}

void SetAsyncKeyState(int vKey, short state)
{
    keys[vKey & 255] = state;
}
