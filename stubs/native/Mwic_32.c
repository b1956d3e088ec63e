/*
 * Stand-in for the native Mwic_32.dll of the SLE4428 memory-card reader (NORLABEX.Mwic_32). No
 * reader is attached here: the card is a 1024-byte image kept in the file named by the environment
 * variable MWIC_CARD_FILE. ic_usbinit fails (-1) when that file does not exist; a new card image
 * is read as 0xFF past the end of the file. Reading a present card takes the time a reader takes,
 * 0.1 ms a byte (about 100 ms for the whole card), which QuavoTec.SelfHost's SmartCard/GetCardList
 * counts on to tell a card from none. Only the entry points NORLABEX calls are here; they
 * return 0 on success and a negative value on failure, as the reader's library does.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define CARD_SIZE 1024

static unsigned char card[CARD_SIZE];
static int verified;

static const char *card_file(void) { return getenv("MWIC_CARD_FILE"); }

static int load(void)
{
    const char *name = card_file();
    FILE *f = name ? fopen(name, "rb") : NULL;
    if (!f) return -1;
    memset(card, 0xFF, CARD_SIZE);
    fread(card, 1, CARD_SIZE, f);
    fclose(f);
    return 0;
}

int ic_usbinit(void)
{
    verified = 0;
    return load() == 0 ? 1 : -1;
}

short ic_exit(int icdev)
{
    return 0;
}

short srd_4428(int icdev, short offset, short length, unsigned char *data)
{
    if (icdev <= 0 || load() != 0 || offset < 0 || length < 0 || offset + length > CARD_SIZE) return -1;
    usleep(length * 100);
    memcpy(data, card + offset, length);
    return 0;
}

/* Compares the 2-byte programmable security code, kept in bytes 1021-1022 of the card. */
short csc_4428(int icdev, short length, unsigned char *password)
{
    if (icdev <= 0 || load() != 0 || length != 2) return -1;
    verified = memcmp(card + 1021, password, 2) == 0;
    return verified ? 0 : -2;
}

short swr_4428(int icdev, short offset, short length, unsigned char *data)
{
    FILE *f;
    if (icdev <= 0 || !verified || load() != 0 || offset < 0 || length < 0 || offset + length > CARD_SIZE) return -1;
    memcpy(card + offset, data, length);
    f = fopen(card_file(), "wb");
    if (!f) return -1;
    fwrite(card, 1, CARD_SIZE, f);
    fclose(f);
    return 0;
}
