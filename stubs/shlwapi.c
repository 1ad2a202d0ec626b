/* Stand-in for Windows' shlwapi.dll: only StrCmpLogicalW, built to libshlwapi.so by stubs/run.
   Digit runs compare by their value, other characters without regard to case. */
#include <stdint.h>

static int lower(uint16_t c) { return c >= 'A' && c <= 'Z' ? c + 32 : c; }
static int digit(uint16_t c) { return c >= '0' && c <= '9'; }

int StrCmpLogicalW(const uint16_t *a, const uint16_t *b)
{
    if (!a || !b)
        return a ? 1 : b ? -1 : 0;
    while (*a && *b) {
        if (digit(*a) && digit(*b)) {
            while (*a == '0') a++;
            while (*b == '0') b++;
            const uint16_t *x = a, *y = b;
            while (digit(*x)) x++;
            while (digit(*y)) y++;
            if (x - a != y - b)
                return x - a < y - b ? -1 : 1;
            for (; a < x; a++, b++)
                if (*a != *b)
                    return *a < *b ? -1 : 1;
        } else if (lower(*a) != lower(*b))
            return lower(*a) < lower(*b) ? -1 : 1;
        else
            a++, b++;
    }
    return *a ? 1 : *b ? -1 : 0;
}
