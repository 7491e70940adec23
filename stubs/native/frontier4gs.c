/*
 * Stand-in for the native FRONTIER4GS client library that TcpWrapper.cs binds: one TCP client per index,
 * connected without blocking; process4GSBase, called every frame, fires the callbacks on the caller's
 * thread: the connect result, each whole packet (split from the stream by the big-endian uint16 total
 * length at its head) and the peer's close. enCryptData4GS is XTEA in counter mode with the 16-byte key
 * (big-endian key words and blocks, counter block = {0, block index}), so encrypting again decrypts.
 */
#include <errno.h>
#include <fcntl.h>
#include <netinet/in.h>
#include <netinet/tcp.h>
#include <arpa/inet.h>
#include <poll.h>
#include <stdint.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

typedef void (*connect_cb)(int ok);
typedef void (*disconnect_cb)(void);
typedef void (*data_cb)(const unsigned char *buf, int len, int delay);

enum { MAX_CLIENTS = 8, BUF_SIZE = 65536 * 2 };
enum { IDLE, CONNECTING, CONNECTED };

struct client {
    int used, state, fd, generation;
    connect_cb on_connect;
    disconnect_cb on_disconnect;
    data_cb on_data;
    unsigned char buf[BUF_SIZE];
    int len;
};

static struct client clients[MAX_CLIENTS];

static struct client *get(int index)
{
    return index >= 0 && index < MAX_CLIENTS && clients[index].used ? &clients[index] : 0;
}

static void close_client(struct client *c)
{
    if (c->state != IDLE && c->fd >= 0) close(c->fd);
    c->state = IDLE;
    c->len = 0;
    c->generation++;
}

int createClient4GS(void)
{
    for (int i = 0; i < MAX_CLIENTS; i++)
        if (!clients[i].used) {
            memset(&clients[i], 0, sizeof clients[i]);
            clients[i].used = 1;
            return i;
        }
    return -1;
}

void releaseClient4GS(int index)
{
    struct client *c = get(index);
    if (c) { close_client(c); c->used = 0; }
}

void registerCallBack4GSBase(int index, connect_cb on_connect, disconnect_cb on_disconnect, data_cb on_data)
{
    struct client *c = get(index);
    if (!c) return;
    c->on_connect = on_connect;
    c->on_disconnect = on_disconnect;
    c->on_data = on_data;
}

void connectSvr4GSBase(int index, const char *ip, int port, int udpPort)
{
    struct client *c = get(index);
    struct sockaddr_in addr;
    if (!c) return;
    close_client(c);
    memset(&addr, 0, sizeof addr);
    addr.sin_family = AF_INET;
    addr.sin_port = htons((uint16_t)port);
    c->fd = socket(AF_INET, SOCK_STREAM, 0);
    c->state = CONNECTING; /* a failure below is reported by the next process4GSBase */
    if (c->fd < 0) return;
    fcntl(c->fd, F_SETFL, fcntl(c->fd, F_GETFL) | O_NONBLOCK);
    setsockopt(c->fd, IPPROTO_TCP, TCP_NODELAY, &(int){1}, sizeof(int));
    if (inet_pton(AF_INET, ip, &addr.sin_addr) != 1
        || (connect(c->fd, (struct sockaddr *)&addr, sizeof addr) != 0 && errno != EINPROGRESS)) {
        close(c->fd);
        c->fd = -1;
    }
}

void disconnectSvr4GSBase(int index)
{
    struct client *c = get(index);
    if (c) close_client(c);
}

int sendData4GSBase(int index, const unsigned char *buf, int len)
{
    struct client *c = get(index);
    if (!c || c->state != CONNECTED) return 0;
    while (len > 0) {
        ssize_t n = send(c->fd, buf, len, MSG_NOSIGNAL);
        if (n < 0 && errno == EAGAIN) {
            struct pollfd p = { c->fd, POLLOUT, 0 };
            poll(&p, 1, 1000);
            continue;
        }
        if (n <= 0) return 0;
        buf += n;
        len -= n;
    }
    return 1;
}

static void check_connect(struct client *c)
{
    struct pollfd p = { c->fd, POLLOUT, 0 };
    int err = 0;
    socklen_t size = sizeof err;
    if (c->fd >= 0 && poll(&p, 1, 0) == 0) return;
    if (c->fd < 0 || getsockopt(c->fd, SOL_SOCKET, SO_ERROR, &err, &size) != 0 || err != 0) {
        close_client(c);
        if (c->on_connect) c->on_connect(0);
        return;
    }
    c->state = CONNECTED;
    if (c->on_connect) c->on_connect(1);
}

static void receive(struct client *c)
{
    int generation = c->generation;
    ssize_t n = recv(c->fd, c->buf + c->len, BUF_SIZE - c->len, 0);
    if (n < 0 && (errno == EAGAIN || errno == EINTR)) return;
    if (n <= 0) {
        close_client(c);
        if (c->on_disconnect) c->on_disconnect();
        return;
    }
    c->len += n;
    int start = 0;
    while (c->len - start >= 2) {
        int total = c->buf[start] << 8 | c->buf[start + 1];
        if (total < 2) total = 2;
        if (c->len - start < total) break;
        if (c->on_data) c->on_data(c->buf + start, total, 0);
        if (generation != c->generation) return; /* the callback disconnected or reconnected */
        start += total;
    }
    memmove(c->buf, c->buf + start, c->len - start);
    c->len -= start;
}

void process4GSBase(int index)
{
    struct client *c = get(index);
    if (!c) return;
    if (c->state == CONNECTING) check_connect(c);
    if (c->state == CONNECTED) receive(c);
}

void connectUdp4GSBase(int index, const unsigned char *buf, int len)
{
    (void)index; (void)buf; (void)len;
}

static void xtea_block(uint32_t v[2], const uint32_t k[4])
{
    uint32_t v0 = v[0], v1 = v[1], sum = 0;
    for (int i = 0; i < 32; i++) {
        v0 += (((v1 << 4) ^ (v1 >> 5)) + v1) ^ (sum + k[sum & 3]);
        sum += 0x9E3779B9;
        v1 += (((v0 << 4) ^ (v0 >> 5)) + v0) ^ (sum + k[(sum >> 11) & 3]);
    }
    v[0] = v0;
    v[1] = v1;
}

void enCryptData4GS(const unsigned char *src, int srcLen, const unsigned char *key, unsigned char *dst, int *dstLen)
{
    uint32_t k[4];
    for (int i = 0; i < 4; i++)
        k[i] = (uint32_t)key[4 * i] << 24 | key[4 * i + 1] << 16 | key[4 * i + 2] << 8 | key[4 * i + 3];
    for (int b = 0; b * 8 < srcLen; b++) {
        uint32_t pad[2] = { 0, (uint32_t)b };
        xtea_block(pad, k);
        for (int i = b * 8; i < srcLen && i < b * 8 + 8; i++)
            dst[i] = src[i] ^ (uint8_t)(pad[(i % 8) / 4] >> (24 - 8 * (i % 4)));
    }
    *dstLen = srcLen;
}
