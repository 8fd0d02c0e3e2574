/*
 * Stand-in for the native network library PELROBEXNetwork.dll, which cannot be had here.
 * It has the nine exports and the struct layouts the .NET wrapper calls. SendRPCRequest sends one
 * frame over one TCP connection to the request's address and port and reads one reply
 * (little-endian; str/blob = u32 length + bytes, 0xFFFFFFFF = null):
 *   request : "PRX1" u64 requestId, u16 clientType, u16 flags (bit0 = RSA key set),
 *             str method, str authToken, str payloadJson, str fileName, blob file bytes
 *   response: u32 cmdStatus, str payloadJson, str errorMessage
 * A transport failure gives a response with STUB_TRANSPORT_FAIL (CmdStatus.RPCDLL_FAIL) and a message.
 * No encryption: the RSA key only sets flag bit0. Reentrant, no global state.
 */
#include <errno.h>
#include <netdb.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/time.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))
#define STUB_API_VERSION 1u
#define STUB_TRANSPORT_FAIL 20u /* CmdStatus.RPCDLL_FAIL */
#define NULL_LEN 0xFFFFFFFFu

typedef struct {
    char *m_AuthToken;
    char *m_RPCMethodName;
    uint64_t m_RequestID;
    char *m_TempDirectory;
    char *m_RPCPayload;
    char *m_ServerAddress;
    uint16_t m_ServerPort;
    char *m_ServerRSAPublicKey;
    char *m_FilePath;
    char *m_FileName;
    uint16_t m_ClientType;
} RPCRequestInfo;

typedef struct {
    char *m_Payload;
    uint32_t m_PayloadByteLength;
    char *m_ErrorMessage;
    uint32_t m_ErrorMessageLength;
    uint32_t m_CmdStatus;
} RPCResponseInfo;

typedef struct {
    unsigned char *data;
    size_t len, cap;
} Buf;

EXPORT uint32_t GetNetworkAPIVersion(void) { return STUB_API_VERSION; }
EXPORT int32_t Init(void) { return 1; }
EXPORT int32_t Cleanup(void) { return 1; }
EXPORT void *AllocateStringBuffer(uint32_t length) { return calloc(length ? length : 1, 1); }
EXPORT void FreeStringBuffer(void *buffer) { free(buffer); }
EXPORT RPCRequestInfo *CreateRPCRequest(void) { return calloc(1, sizeof(RPCRequestInfo)); }

EXPORT void FreeRPCRequestInfo(RPCRequestInfo *r)
{
    if (!r)
        return;
    free(r->m_AuthToken);
    free(r->m_RPCMethodName);
    free(r->m_TempDirectory);
    free(r->m_RPCPayload);
    free(r->m_ServerAddress);
    free(r->m_ServerRSAPublicKey);
    free(r->m_FilePath);
    free(r->m_FileName);
    free(r);
}

EXPORT void FreeRPCResponseInfo(RPCResponseInfo *r)
{
    if (!r)
        return;
    free(r->m_Payload);
    free(r->m_ErrorMessage);
    free(r);
}

static int put(Buf *b, const void *p, size_t n)
{
    if (b->len + n > b->cap) {
        size_t cap = (b->len + n) * 2;
        unsigned char *d = realloc(b->data, cap);
        if (!d)
            return -1;
        b->data = d;
        b->cap = cap;
    }
    memcpy(b->data + b->len, p, n);
    b->len += n;
    return 0;
}

static int put_le(Buf *b, uint64_t v, int bytes)
{
    unsigned char le[8];
    for (int i = 0; i < bytes; i++)
        le[i] = (unsigned char)(v >> (8 * i));
    return put(b, le, (size_t)bytes);
}

static int put_blob(Buf *b, const void *p, size_t n)
{
    if (!p)
        return put_le(b, NULL_LEN, 4);
    return put_le(b, (uint32_t)n, 4) || put(b, p, n);
}

static int put_str(Buf *b, const char *s) { return put_blob(b, s, s ? strlen(s) : 0); }

static RPCResponseInfo *fail(const char *fmt, ...)
{
    RPCResponseInfo *r = calloc(1, sizeof(RPCResponseInfo));
    char *msg = malloc(512);
    if (!r || !msg) {
        free(r);
        free(msg);
        return NULL;
    }
    va_list ap;
    va_start(ap, fmt);
    vsnprintf(msg, 512, fmt, ap);
    va_end(ap);
    r->m_ErrorMessage = msg;
    r->m_ErrorMessageLength = (uint32_t)strlen(msg);
    r->m_CmdStatus = STUB_TRANSPORT_FAIL;
    return r;
}

static int read_file(const char *path, Buf *out)
{
    FILE *f = fopen(path, "rb");
    if (!f)
        return -1;
    unsigned char chunk[65536];
    size_t n;
    int rc = 0;
    while (rc == 0 && (n = fread(chunk, 1, sizeof chunk, f)) > 0)
        rc = put(out, chunk, n);
    if (ferror(f))
        rc = -1;
    fclose(f);
    return rc;
}

static int connect_to(const char *host, uint16_t port, char *err, size_t errlen)
{
    struct addrinfo hints = {0}, *res, *ai;
    char portText[8];
    snprintf(portText, sizeof portText, "%u", port);
    hints.ai_socktype = SOCK_STREAM;
    int rc = getaddrinfo(host, portText, &hints, &res);
    if (rc != 0) {
        snprintf(err, errlen, "cannot resolve %s: %s", host, gai_strerror(rc));
        return -1;
    }
    int fd = -1, lastErr = 0;
    for (ai = res; ai && fd < 0; ai = ai->ai_next) {
        fd = socket(ai->ai_family, ai->ai_socktype, ai->ai_protocol);
        if (fd < 0) {
            lastErr = errno;
            continue;
        }
        struct timeval tv = {300, 0};
        setsockopt(fd, SOL_SOCKET, SO_RCVTIMEO, &tv, sizeof tv);
        setsockopt(fd, SOL_SOCKET, SO_SNDTIMEO, &tv, sizeof tv);
        if (connect(fd, ai->ai_addr, ai->ai_addrlen) != 0) {
            lastErr = errno;
            close(fd);
            fd = -1;
        }
    }
    freeaddrinfo(res);
    if (fd < 0)
        snprintf(err, errlen, "cannot connect (%s:%u): %s", host, port, strerror(lastErr));
    return fd;
}

static int send_all(int fd, const unsigned char *p, size_t n)
{
    while (n > 0) {
        ssize_t k = send(fd, p, n, MSG_NOSIGNAL);
        if (k < 0 && errno == EINTR)
            continue;
        if (k <= 0)
            return -1;
        p += k;
        n -= (size_t)k;
    }
    return 0;
}

static int recv_all(int fd, void *p, size_t n)
{
    unsigned char *c = p;
    while (n > 0) {
        ssize_t k = recv(fd, c, n, 0);
        if (k < 0 && errno == EINTR)
            continue;
        if (k <= 0)
            return -1;
        c += k;
        n -= (size_t)k;
    }
    return 0;
}

static int recv_u32(int fd, uint32_t *v)
{
    unsigned char le[4];
    if (recv_all(fd, le, 4))
        return -1;
    *v = (uint32_t)le[0] | (uint32_t)le[1] << 8 | (uint32_t)le[2] << 16 | (uint32_t)le[3] << 24;
    return 0;
}

/* Reads a str into a NUL-terminated buffer; null stays NULL with length 0. */
static int recv_str(int fd, char **out, uint32_t *len)
{
    uint32_t n;
    *out = NULL;
    *len = 0;
    if (recv_u32(fd, &n))
        return -1;
    if (n == NULL_LEN)
        return 0;
    char *s = malloc((size_t)n + 1);
    if (!s || recv_all(fd, s, n)) {
        free(s);
        return -1;
    }
    s[n] = '\0';
    *out = s;
    *len = n;
    return 0;
}

EXPORT RPCResponseInfo *SendRPCRequest(RPCRequestInfo *req)
{
    if (!req)
        return NULL;
    const char *host = req->m_ServerAddress ? req->m_ServerAddress : "localhost";
    Buf file = {0}, frame = {0};
    if (req->m_FilePath && read_file(req->m_FilePath, &file)) {
        free(file.data);
        return fail("cannot read upload file %s: %s", req->m_FilePath, strerror(errno));
    }
    uint16_t flags = req->m_ServerRSAPublicKey ? 1 : 0;
    int bad = put(&frame, "PRX1", 4) || put_le(&frame, req->m_RequestID, 8) || put_le(&frame, req->m_ClientType, 2)
        || put_le(&frame, flags, 2) || put_str(&frame, req->m_RPCMethodName) || put_str(&frame, req->m_AuthToken)
        || put_str(&frame, req->m_RPCPayload) || put_str(&frame, req->m_FileName)
        || put_blob(&frame, req->m_FilePath ? (file.data ? (void *)file.data : (void *)"") : NULL, file.len);
    free(file.data);
    if (bad) {
        free(frame.data);
        return fail("out of memory building the request");
    }

    char err[400];
    int fd = connect_to(host, req->m_ServerPort, err, sizeof err);
    if (fd < 0) {
        free(frame.data);
        return fail("%s", err);
    }
    int sent = send_all(fd, frame.data, frame.len);
    free(frame.data);
    if (sent) {
        int e = errno;
        close(fd);
        return fail("cannot send to %s:%u: %s", host, req->m_ServerPort, strerror(e));
    }
    shutdown(fd, SHUT_WR);

    RPCResponseInfo *r = calloc(1, sizeof(RPCResponseInfo));
    if (!r || recv_u32(fd, &r->m_CmdStatus) || recv_str(fd, &r->m_Payload, &r->m_PayloadByteLength)
        || recv_str(fd, &r->m_ErrorMessage, &r->m_ErrorMessageLength)) {
        close(fd);
        FreeRPCResponseInfo(r);
        return fail("short or missing reply from %s:%u", host, req->m_ServerPort);
    }
    close(fd);
    return r;
}
