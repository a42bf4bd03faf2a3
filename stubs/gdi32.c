/*
 * Stand-in for the Windows gdi32.dll entry AddFontMemResourceEx, which ZX80File and
 * JupiterAceFile call when they load their fonts. Mono maps gdi32.dll to libgdiplus, which has
 * no such entry; App.config maps gdi32.dll to this library instead. Under Mono the
 * PrivateFontCollection already holds the font, so nothing is left to install: it reports one
 * font and returns a non-null handle.
 */
void *AddFontMemResourceEx(void *pbFont, unsigned int cbFont, void *pdv, unsigned int *pcFonts)
{
    *pcFonts = 1;
    return (void *)1;
}
