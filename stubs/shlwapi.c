/* Replacement for shlwapi.dll's StrCmpLogicalW, built into libshlwapi.so, where Mono looks for
 * "shlwapi.dll". It compares two UTF-16 strings: runs of digits by their value, other characters
 * without regard to case. */
#include <stdint.h>
#include <wctype.h>

static int is_digit(uint16_t c)
{
    return c >= '0' && c <= '9';
}

int StrCmpLogicalW(const uint16_t *a, const uint16_t *b)
{
    while (*a && *b) {
        if (is_digit(*a) && is_digit(*b)) {
            const uint16_t *a_end, *b_end;
            while (*a == '0') a++;
            while (*b == '0') b++;
            for (a_end = a; is_digit(*a_end); a_end++);
            for (b_end = b; is_digit(*b_end); b_end++);
            if (a_end - a != b_end - b)
                return (a_end - a) < (b_end - b) ? -1 : 1;
            for (; a < a_end; a++, b++)
                if (*a != *b)
                    return *a < *b ? -1 : 1;
        } else {
            wint_t ca = towlower(*a), cb = towlower(*b);
            if (ca != cb)
                return ca < cb ? -1 : 1;
            a++;
            b++;
        }
    }
    return *a ? 1 : (*b ? -1 : 0);
}
