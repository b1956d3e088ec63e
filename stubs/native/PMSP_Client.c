/*
 * Stand-in for the native Star prepayment card library C:\Star_DLL\PMSP_Client.dll used by
 * QuavoTec.SelfHost (StarDLLWrapper), mapped by dllmap in QuavoTec.SelfHost.dll.config. There is
 * no reader here: the card is the file named by the environment variable STAR_CARD_FILE, whose
 * text is the card's XML. Reading and writing need a reader port set first and the card file to
 * exist; a failure returns a non-zero status and a reply XML with its MsgCode.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define OUT_SIZE 8192

static int reader_port;

static int fail(char *out, int status, const char *code)
{
    snprintf(out, OUT_SIZE, "<Reply><MsgCode>%s</MsgCode></Reply>", code);
    return status;
}

static FILE *open_card(const char *mode)
{
    const char *name = getenv("STAR_CARD_FILE");
    FILE *f = name ? fopen(name, "r") : NULL;
    if (!f) return NULL;
    if (mode[0] == 'r') return f;
    fclose(f);
    return fopen(name, mode);
}

int StarDLL_GetDLLVersion(char *version)
{
    strcpy(version, "1.0-stand-in");
    return 0;
}

int StarDLL_SetCardReaderPort(int port)
{
    if (port < 1 || port > 255) return 2;
    reader_port = port;
    return 0;
}

int StarDLL_ReadFromCard(char *out)
{
    FILE *f;
    size_t n;
    if (!reader_port) return fail(out, 3, "E_PORT");
    if (!(f = open_card("r"))) return fail(out, 4, "E_NO_CARD");
    n = fread(out, 1, OUT_SIZE - 1, f);
    out[n] = 0;
    fclose(f);
    return 0;
}

int StarDLL_WriteToCard(char *in, char *out)
{
    FILE *f;
    if (!reader_port) return fail(out, 3, "E_PORT");
    if (!in || !*in) return fail(out, 5, "E_NO_DATA");
    if (!(f = open_card("w"))) return fail(out, 4, "E_NO_CARD");
    fputs(in, f);
    fclose(f);
    return fail(out, 0, "0");
}
