/* Stand-in for Windows' user32.dll: a key table that the host's side sets through SetKeyState. */
static short keys[256];

short GetAsyncKeyState(int vKey)
{
    return keys[vKey & 255];
}

void SetKeyState(int vKey, int down)
{
    keys[vKey & 255] = down ? (short)0x8000 : 0;
}
