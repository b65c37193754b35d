/* Stand-in for the vendor's native libcloud.dll, whose RsaEncrypt the store middleware's RsaCryptoHelper (007) calls
   through DllImport to sign the services' requests; Mono maps it to this library with the dllmap of
   JalviNo.Dinner.Store.Middleware.dll.config. It computes RSA for real: the data is cut into blocks of the modulus'
   length less 4 bytes, each block read as a big-endian number m and written as m^key mod modN in hex, the modulus'
   width each (a 512-bit modulus: 60-byte blocks, 128 hex digits). Key and modulus are hex; the numbers here go up to
   2048 bits. */
#include <stdint.h>
#include <string.h>

#define MAXL 64 /* 32-bit limbs of a number, least significant first */

typedef uint32_t num[MAXL * 2 + 2];

static int from_hex(const char *s, uint32_t *x, int limbs)
{
    memset(x, 0, sizeof(uint32_t) * limbs);
    int len = (int)strlen(s);
    if (len > limbs * 8) return 0;
    for (int i = 0; i < len; i++)
    {
        char c = s[len - 1 - i];
        int v = c >= '0' && c <= '9' ? c - '0' : c >= 'a' && c <= 'f' ? c - 'a' + 10 : c >= 'A' && c <= 'F' ? c - 'A' + 10 : -1;
        if (v < 0) return 0;
        x[i / 8] |= (uint32_t)v << (4 * (i % 8));
    }
    return 1;
}

static int bits(const uint32_t *x, int limbs)
{
    for (int i = limbs - 1; i >= 0; i--)
        for (int b = 31; b >= 0; b--)
            if (x[i] >> b & 1) return i * 32 + b + 1;
    return 0;
}

/* r = a * b mod m, all of n limbs (r may be a or b) */
static void mulmod(const uint32_t *a, const uint32_t *b, const uint32_t *m, uint32_t *r, int n)
{
    num p, t;
    memset(p, 0, sizeof(uint32_t) * 2 * n);
    for (int i = 0; i < n; i++)
    {
        uint64_t carry = 0;
        for (int j = 0; j < n; j++)
        {
            uint64_t v = (uint64_t)a[i] * b[j] + p[i + j] + carry;
            p[i + j] = (uint32_t)v;
            carry = v >> 32;
        }
        p[i + n] = (uint32_t)carry;
    }
    memset(t, 0, sizeof(uint32_t) * (n + 1));
    for (int k = bits(p, 2 * n) - 1; k >= 0; k--)
    {
        for (int i = n; i > 0; i--) t[i] = t[i] << 1 | t[i - 1] >> 31;
        t[0] = t[0] << 1 | (p[k / 32] >> (k % 32) & 1);
        int ge = t[n] != 0;
        for (int i = n - 1; i >= 0 && !ge; i--)
        {
            if (t[i] != m[i]) { ge = t[i] > m[i]; break; }
            if (i == 0) ge = 1;
        }
        if (ge)
        {
            int64_t borrow = 0;
            for (int i = 0; i <= n; i++)
            {
                int64_t v = (int64_t)t[i] - (i < n ? m[i] : 0) - borrow;
                t[i] = (uint32_t)v;
                borrow = v < 0;
            }
        }
    }
    memcpy(r, t, sizeof(uint32_t) * n);
}

int RsaEncrypt(const char *lpszKey, const char *lpszModN, unsigned char *lpbData, int dwDataLength, char *lpszCipherText, int dwCipherTextSize)
{
    num e, m, base, result;
    if (!from_hex(lpszKey, e, MAXL) || !from_hex(lpszModN, m, MAXL)) return 0;
    int n = (bits(m, MAXL) + 31) / 32, width = (bits(m, MAXL) + 7) / 8, block = width - 4;
    if (n == 0 || block <= 0) return 0;
    int blocks = (dwDataLength + block - 1) / block;
    if (blocks * width * 2 + 1 > dwCipherTextSize) return 0;
    char *out = lpszCipherText;
    for (int k = 0; k < blocks; k++)
    {
        memset(base, 0, sizeof(uint32_t) * n);
        int len = dwDataLength - k * block < block ? dwDataLength - k * block : block;
        for (int i = 0; i < len; i++)
        {
            int pos = len - 1 - i;
            base[pos / 4] |= (uint32_t)lpbData[k * block + i] << (8 * (pos % 4));
        }
        memset(result, 0, sizeof(uint32_t) * n);
        result[0] = 1;
        for (int b = bits(e, MAXL) - 1; b >= 0; b--)
        {
            mulmod(result, result, m, result, n);
            if (e[b / 32] >> (b % 32) & 1) mulmod(result, base, m, result, n);
        }
        for (int i = width - 1; i >= 0; i--)
        {
            unsigned v = result[i / 4] >> (8 * (i % 4)) & 0xff;
            *out++ = "0123456789ABCDEF"[v >> 4];
            *out++ = "0123456789ABCDEF"[v & 15];
        }
    }
    *out = 0;
    return 1;
}
