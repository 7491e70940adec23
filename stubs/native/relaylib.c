/* Stand-in for the native RelayLib client library that RelaySvr.cs binds (libRelayLib.so). It connects to the
 * relay stand-in (stubs/Servers/RelayServer.cs) over TCP, buffers the round's frames as they arrive on a reader
 * thread, and fires its events from FrameUpdate on the caller's thread.
 * Wire, both ways: u8 type | u32 body length | body, integers big-endian.
 *   client -> relay: 1 HELLO u32 uin, u16 token, u64 round id | 2 DATA u8 command id, bytes | 3 PING u32 stamp
 *                    | 4 RESUME (send the frames so far again)
 *   relay -> client: 1 LOAD i32 seed, u32 n, then the n frames so far | 2 FRAME u32 number (from 1), bytes
 *                    | 3 PONG u32 stamp | 4 REFUSED u8 event id | 5 RELOGIN (the seat was taken by a newer login)
 */
#include <arpa/inet.h>
#include <netinet/in.h>
#include <poll.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <time.h>
#include <unistd.h>

enum { EV_ONLINE, EV_JOIN_FAILED, EV_OFFLINE, EV_LOAD_SUCCESS, EV_LOAD_CHG, EV_RELOGIN, EV_LOAD_RSP };
enum { M_HELLO = 1, M_DATA, M_PING, M_RESUME };
enum { M_LOAD = 1, M_FRAME, M_PONG, M_REFUSED, M_RELOGIN };

typedef struct { short protocol; unsigned char ip[32]; short ipLen; unsigned char portNum; unsigned short ports[4]; } ip_config;
typedef struct { int num; ip_config addr[32]; } connection_info;
typedef struct { unsigned cur, all; } load_frame;
typedef struct { short id; load_frame load; } event;
typedef struct { int len; unsigned char data[]; } frame;
typedef void (*frame_cb)(int num, const void *data, int len);
typedef void (*event_cb)(short id, const void *data, int len);

static frame_cb on_frame;
static event_cb on_event;
static pthread_mutex_t mu = PTHREAD_MUTEX_INITIALIZER; /* guards all below */
static connection_info addrs;
static uint32_t uin;
static uint16_t token;
static uint64_t round_id;
static int sock = -1, seed, rtt, stopping, alive, started, resuming;
static pthread_t reader;
static frame **frames;
static unsigned nframes, cap, delivered, load_all, loading;
static event events[64];
static int nevents;

static uint32_t now_ms(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return (uint32_t)(t.tv_sec * 1000 + t.tv_nsec / 1000000);
}

static uint32_t be32(const unsigned char *p) { return (uint32_t)p[0] << 24 | p[1] << 16 | p[2] << 8 | p[3]; }

static void put32(unsigned char *p, uint32_t v) { p[0] = v >> 24; p[1] = v >> 16; p[2] = v >> 8; p[3] = v; }

static void push(short id, unsigned cur, unsigned all) /* mu held */
{
    if (id == EV_LOAD_CHG && nevents && events[nevents - 1].id == EV_LOAD_CHG) nevents--;
    if (nevents < 64) events[nevents++] = (event){ id, { cur, all } };
}

static void send_msg(int type, int cmd, const void *body, int len) /* mu held */
{
    unsigned char *m = malloc(6 + len);
    int head = cmd < 0 ? 5 : 6;
    m[0] = type;
    put32(m + 1, len + head - 5);
    m[5] = cmd;
    if (len) memcpy(m + head, body, len);
    if (sock >= 0) send(sock, m, head + len, MSG_NOSIGNAL);
    free(m);
}

static int read_full(int fd, unsigned char *p, uint32_t n)
{
    for (ssize_t r; n; p += r, n -= r)
        if ((r = recv(fd, p, n, 0)) <= 0) return 0;
    return 1;
}

static int dial(void) /* the first reachable address of the list */
{
    for (int i = 0; i < addrs.num && i < 32; i++)
        for (int j = 0; j < addrs.addr[i].portNum && j < 4; j++) {
            char ip[33] = { 0 };
            struct sockaddr_in sa = { .sin_family = AF_INET, .sin_port = htons(addrs.addr[i].ports[j]) };
            memcpy(ip, addrs.addr[i].ip, addrs.addr[i].ipLen > 32 ? 32 : addrs.addr[i].ipLen);
            int fd = socket(AF_INET, SOCK_STREAM, 0);
            if (inet_pton(AF_INET, ip, &sa.sin_addr) == 1 && connect(fd, (struct sockaddr *)&sa, sizeof sa) == 0) return fd;
            close(fd);
        }
    return -1;
}

static void got_frame(uint32_t num, const unsigned char *data, int len) /* mu held */
{
    if (num == nframes + 1) {
        if (nframes == cap) frames = realloc(frames, (cap = cap ? cap * 2 : 256) * sizeof *frames);
        frame *f = malloc(sizeof *f + len);
        f->len = len;
        memcpy(f->data, data, len);
        frames[nframes++] = f;
    }
    if (loading && nframes < load_all) push(EV_LOAD_CHG, nframes, load_all);
}

static void loaded_check(void) /* mu held: fires the end of a load once its frames are in */
{
    if (!loading || nframes < load_all) return;
    loading = 0;
    if (resuming) push(EV_LOAD_RSP, load_all, load_all);
    else push(EV_ONLINE, 0, 0), push(EV_LOAD_SUCCESS, load_all, load_all);
    resuming = 0;
}

static void *run(void *arg)
{
    int fd = dial(), ended = 0;
    unsigned char hello[14], *body = NULL, head[5];
    uint32_t last_ping = 0;
    pthread_mutex_lock(&mu);
    if (fd < 0) {
        push(resuming ? EV_OFFLINE : EV_JOIN_FAILED, 0, 0);
        alive = 0;
        pthread_mutex_unlock(&mu);
        return NULL;
    }
    sock = fd;
    put32(hello, uin);
    hello[4] = token >> 8, hello[5] = token;
    put32(hello + 6, round_id >> 32), put32(hello + 10, (uint32_t)round_id);
    send_msg(M_HELLO, -1, hello, 14);
    pthread_mutex_unlock(&mu);
    for (;;) {
        struct pollfd p = { fd, POLLIN, 0 };
        unsigned char stamp[4];
        put32(stamp, now_ms());
        if (now_ms() - last_ping >= 1000) {
            pthread_mutex_lock(&mu);
            send_msg(M_PING, -1, stamp, 4);
            pthread_mutex_unlock(&mu);
            last_ping = now_ms();
        }
        if (poll(&p, 1, 200) == 0) continue;
        if (!read_full(fd, head, 5)) break;
        uint32_t len = be32(head + 1);
        body = realloc(body, len + 1);
        if (!read_full(fd, body, len)) break;
        pthread_mutex_lock(&mu);
        switch (head[0]) {
        case M_LOAD: seed = (int)be32(body), load_all = be32(body + 4), loading = 1; break;
        case M_FRAME: got_frame(be32(body), body + 4, len - 4); break;
        case M_PONG: rtt = (int)(now_ms() - be32(body)); break;
        case M_REFUSED: push(body[0], 0, 0), ended = 1; break;
        case M_RELOGIN: push(EV_RELOGIN, 0, 0), ended = 1; break;
        }
        loaded_check();
        pthread_mutex_unlock(&mu);
    }
    free(body);
    pthread_mutex_lock(&mu);
    if (!stopping && !ended) push(EV_OFFLINE, 0, 0);
    close(fd);
    sock = -1;
    alive = 0;
    pthread_mutex_unlock(&mu);
    return NULL;
}

static void start_reader(void) /* mu held */
{
    stopping = 0;
    alive = started = 1;
    pthread_create(&reader, NULL, run, NULL);
}

void DisConnectRelaySvr(void)
{
    pthread_mutex_lock(&mu);
    stopping = 1;
    if (sock >= 0) shutdown(sock, SHUT_RDWR);
    pthread_mutex_unlock(&mu);
    if (started) pthread_join(reader, NULL);
    pthread_mutex_lock(&mu);
    started = 0;
    for (unsigned i = 0; i < nframes; i++) free(frames[i]);
    nframes = delivered = loading = resuming = seed = rtt = nevents = 0;
    pthread_mutex_unlock(&mu);
}

void Initialize(frame_cb frame_callback, event_cb event_callback)
{
    on_frame = frame_callback;
    on_event = event_callback;
}

void UnInitialize(void)
{
    DisConnectRelaySvr();
    on_frame = NULL;
    on_event = NULL;
}

void ConnectRelaySvr(uint32_t uiUin, uint16_t ushToken, const connection_info *info, int64_t roundId)
{
    DisConnectRelaySvr();
    pthread_mutex_lock(&mu);
    addrs = *info;
    uin = uiUin, token = ushToken, round_id = (uint64_t)roundId;
    start_reader();
    pthread_mutex_unlock(&mu);
}

void Resume(void)
{
    pthread_mutex_lock(&mu);
    if (sock >= 0) {
        resuming = 1;
        send_msg(M_RESUME, -1, NULL, 0);
    } else if (started && !alive) {
        pthread_mutex_unlock(&mu);
        pthread_join(reader, NULL);
        pthread_mutex_lock(&mu);
        resuming = 1;
        start_reader();
    }
    pthread_mutex_unlock(&mu);
}

void FrameUpdate(void)
{
    event copy[64];
    pthread_mutex_lock(&mu);
    int n = nevents;
    memcpy(copy, events, n * sizeof *copy);
    nevents = 0;
    pthread_mutex_unlock(&mu);
    for (int i = 0; i < n && on_event; i++)
        on_event(copy[i].id, &copy[i].load, sizeof copy[i].load);
}

void FetchCurrentFrameData(void)
{
    pthread_mutex_lock(&mu);
    frame *f = delivered < nframes ? frames[delivered++] : NULL;
    int num = (int)delivered;
    pthread_mutex_unlock(&mu);
    if (f && on_frame) on_frame(num, f->data, f->len);
}

void SendData(int cmdId, const void *buf, int len)
{
    pthread_mutex_lock(&mu);
    send_msg(M_DATA, cmdId, buf, len);
    pthread_mutex_unlock(&mu);
}

#define LOCKED_GET(type, name, value) \
    type name(void) { pthread_mutex_lock(&mu); type v = value; pthread_mutex_unlock(&mu); return v; }
LOCKED_GET(int, GetRTT, rtt)
LOCKED_GET(int, GetRandomSeed, seed)
LOCKED_GET(unsigned, GetLoadReadyFrameNum, nframes)

void WriteLog(int level, const char *text) { fprintf(stderr, "[RelayLib %d] %s\n", level, text); }
