/*
 * Stand-in for SecureCertificateLib.dll, the maker's native licence library, which can't be had
 * here. It has the three functions that SOLLEVO.Authentication declares:
 *   GenerateID             an identifier computed from this machine (/etc/machine-id, else the host name)
 *   Encrypt(id)            a text computed from the bytes it is given
 *   CertificationAuthority always refuses: the licence check stays in force.
 * The byte arrays arrive without a length: each ends at its first 0 byte, so callers pass the
 * text's bytes followed by a 0.
 * Strings are returned as BSTRs as .NET on Linux frees them: one malloc'd block whose UTF-16 text
 * starts sizeof(void*) bytes in, its byte length as 32 bits just before the text, and a 0 after it.
 * Built by 003's project as libSecureCertificateLib.dll.so, the name .NET looks for on Linux.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

static uint16_t *bstr_from_ascii(const char *text)
{
    uint32_t length = (uint32_t)strlen(text);
    char *block = malloc(sizeof(void *) + (length + 1) * sizeof(uint16_t));
    if (block == NULL)
        return NULL;
    uint16_t *chars = (uint16_t *)(block + sizeof(void *));
    ((uint32_t *)chars)[-1] = length * (uint32_t)sizeof(uint16_t);
    for (uint32_t i = 0; i < length; i++)
        chars[i] = (unsigned char)text[i];
    chars[length] = 0;
    return chars;
}

static uint64_t fnv1a(const unsigned char *bytes, size_t count, uint64_t hash)
{
    for (size_t i = 0; i < count; i++)
        hash = (hash ^ bytes[i]) * 1099511628211ULL;
    return hash;
}

uint16_t *GenerateID(void)
{
    char source[256] = {0};
    FILE *file = fopen("/etc/machine-id", "r");
    if (file == NULL || fgets(source, sizeof source, file) == NULL)
        gethostname(source, sizeof source - 1);
    if (file != NULL)
        fclose(file);
    uint64_t hash = fnv1a((const unsigned char *)source, strcspn(source, "\n"), 14695981039346656037ULL);
    char text[17];
    snprintf(text, sizeof text, "%016llX", (unsigned long long)hash);
    return bstr_from_ascii(text);
}

uint16_t *Encrypt(const unsigned char *id)
{
    if (id == NULL)
        return bstr_from_ascii("");
    size_t count = strlen((const char *)id);
    char *text = malloc(count * 2 + 1);
    if (text == NULL)
        return NULL;
    /* Each byte is mixed with a running key taken from the bytes before it. */
    uint64_t key = 14695981039346656037ULL;
    for (size_t i = 0; i < count; i++)
    {
        key = fnv1a(id + i, 1, key);
        snprintf(text + i * 2, 3, "%02X", (unsigned)(id[i] ^ (key & 0xFF)));
    }
    text[count * 2] = 0;
    uint16_t *result = bstr_from_ascii(text);
    free(text);
    return result;
}

int32_t CertificationAuthority(const unsigned char *id, const unsigned char *encrypted_id, int32_t interval)
{
    (void)id;
    (void)encrypted_id;
    (void)interval;
    return 0;
}
