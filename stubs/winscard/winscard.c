/*
 * Stand-in for the PC/SC reader (WinScard.dll), a device that cannot be had here: exports the six
 * functions that WinSCard.cs declares, with the same types. The readers and the ATRs of their cards
 * come from the environment variable WINSCARD_READERS: "reader name=ATR hex;other reader=ATR hex".
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define SCARD_S_SUCCESS 0x00000000u
#define SCARD_E_UNKNOWN_READER 0x80100009u
#define SCARD_E_NO_READERS_AVAILABLE 0x8010002Eu
#define SCARD_SPECIFIC 6u
#define SCARD_PROTOCOL_T1 2u
#define MAX_READERS 16

struct reader { char name[256]; uint8_t atr[36]; uint32_t atr_len; };

static int load_readers(struct reader *readers)
{
    const char *list = getenv("WINSCARD_READERS");
    int count = 0;
    while (list && *list && count < MAX_READERS) {
        const char *end = strchr(list, ';');
        size_t len = end ? (size_t)(end - list) : strlen(list);
        const char *eq = memchr(list, '=', len);
        if (eq && (size_t)(eq - list) < sizeof readers[count].name) {
            struct reader *r = &readers[count++];
            memcpy(r->name, list, eq - list);
            r->name[eq - list] = 0;
            r->atr_len = 0;
            for (const char *h = eq + 1; h + 1 < list + len && r->atr_len < sizeof r->atr; h += 2) {
                char byte[3] = { h[0], h[1], 0 };
                r->atr[r->atr_len++] = (uint8_t)strtoul(byte, NULL, 16);
            }
        }
        list = end ? end + 1 : NULL;
    }
    return count;
}

uint32_t SCardEstablishContext(uint32_t scope, void *reserved1, void *reserved2, intptr_t *context)
{
    *context = 1;
    return SCARD_S_SUCCESS;
}

uint32_t SCardReleaseContext(intptr_t context)
{
    return SCARD_S_SUCCESS;
}

/* Names go out as a UTF-16LE multi-string; the length is counted in characters. */
uint32_t SCardListReaders(intptr_t context, const uint8_t *groups, uint8_t *names, intptr_t *length)
{
    struct reader readers[MAX_READERS];
    int count = load_readers(readers);
    intptr_t chars = 1, at = 0;
    if (count == 0)
        return SCARD_E_NO_READERS_AVAILABLE;
    for (int i = 0; i < count; i++)
        chars += strlen(readers[i].name) + 1;
    if (names != NULL) {
        if (*length < chars)
            return 0x80100008u; /* SCARD_E_INSUFFICIENT_BUFFER */
        for (int i = 0; i < count; i++) {
            for (const char *c = readers[i].name; *c; c++, at++) {
                names[2 * at] = (uint8_t)*c;
                names[2 * at + 1] = 0;
            }
            names[2 * at] = names[2 * at + 1] = 0;
            at++;
        }
        names[2 * at] = names[2 * at + 1] = 0;
    }
    *length = chars;
    return SCARD_S_SUCCESS;
}

/* The card handle is the reader's place in the list, counted from one. */
uint32_t SCardConnect(intptr_t context, const char *reader, uint32_t share, uint32_t protocols,
                      intptr_t *card, intptr_t *active_protocol)
{
    struct reader readers[MAX_READERS];
    int count = load_readers(readers);
    for (int i = 0; i < count; i++) {
        if (strcmp(readers[i].name, reader) == 0) {
            *card = i + 1;
            *active_protocol = SCARD_PROTOCOL_T1;
            return SCARD_S_SUCCESS;
        }
    }
    return SCARD_E_UNKNOWN_READER;
}

uint32_t SCardDisconnect(intptr_t card, uint32_t disposition)
{
    return SCARD_S_SUCCESS;
}

uint32_t SCardStatus(intptr_t card, const char *reader_name, uint32_t *reader_length, uint32_t *state,
                     uint32_t *protocol, uint8_t *atr, uint32_t *atr_length)
{
    struct reader readers[MAX_READERS];
    int count = load_readers(readers);
    if (card < 1 || card > count)
        return SCARD_E_UNKNOWN_READER;
    struct reader *r = &readers[card - 1];
    *state = SCARD_SPECIFIC;
    *protocol = SCARD_PROTOCOL_T1;
    memcpy(atr, r->atr, r->atr_len < *atr_length ? r->atr_len : *atr_length);
    *atr_length = r->atr_len;
    return SCARD_S_SUCCESS;
}
