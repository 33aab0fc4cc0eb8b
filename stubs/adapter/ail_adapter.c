/* Stands in for the USB-to-I2C adapter DLLs (ail_HID_std_vc9.dll and ail_USBtoI2C_std.dll) and the
 * PMBus devices behind them: the same ten entry points, over a bus simulated from a text file
 * (env var AIL_BUS_FILE, else bus.txt in the working directory), read at the first call and again
 * at each MPUReset. File lines, hex numbers without 0x, '#' starts a comment:
 *   AA CC b0 b1 ...                  register CC of the device at 8-bit address AA holds these bytes
 *   + b ...                          continues the previous register line
 *   when AA CC v... set AA CC w...   after a write of exactly v... to AA CC, register AA CC takes w...
 *   fifo AA CC                       that register is a queue: writes append, reads take its front
 * A write stores its data in the listed register; a write one byte longer than a plain register
 * holds, whose last byte is the SMBus PEC over address, command and the bytes before it, has that
 * PEC checked off and not stored.
 * Results: 0 done, 1 nothing answers at the address, 2 the device has no such register.
 * A read returns the register's bytes, then the SMBus PEC over address, command, address|1 and
 * those bytes, then 0xFF. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct { int addr, cmd, fifo; unsigned char *b; int len; } reg_t;
typedef struct { int addr, cmd, taddr, tcmd; unsigned char v[256], w[256]; int vlen, wlen; } rule_t;

#define HEX(t) ((unsigned char)strtoul((t), NULL, 16))

static reg_t *regs;
static int nregs;
static rule_t *rules;
static int nrules;
static int loaded, sel_cmd = -1;
static uint32_t frequency = 100;

static reg_t *find(int addr, int cmd)
{
    for (int i = 0; i < nregs; i++)
        if (regs[i].addr == addr && regs[i].cmd == cmd)
            return &regs[i];
    return NULL;
}

static int present(int addr)
{
    for (int i = 0; i < nregs; i++)
        if (regs[i].addr == addr)
            return 1;
    return 0;
}

static reg_t *reg(int addr, int cmd)
{
    reg_t *r = find(addr, cmd);
    if (r)
        return r;
    regs = realloc(regs, (nregs + 1) * sizeof(reg_t));
    r = &regs[nregs++];
    memset(r, 0, sizeof(*r));
    r->addr = addr;
    r->cmd = cmd;
    return r;
}

static void put(reg_t *r, const unsigned char *b, int n, int append)
{
    if (!append)
        r->len = 0;
    r->b = realloc(r->b, r->len + n + 1);
    memcpy(r->b + r->len, b, n);
    r->len += n;
}

static int load(void)
{
    const char *path = getenv("AIL_BUS_FILE");
    FILE *f = fopen(path && *path ? path : "bus.txt", "r");
    char *line = NULL;
    size_t cap = 0;
    reg_t *last = NULL;

    for (int i = 0; i < nregs; i++)
        free(regs[i].b);
    free(regs);
    free(rules);
    regs = NULL;
    rules = NULL;
    nregs = nrules = 0;
    sel_cmd = -1;
    loaded = 1;
    if (!f)
        return 1;
    while (getline(&line, &cap, f) != -1) {
        unsigned char v[1024];
        char *tok[1024], *c = strchr(line, '#');
        int nt = 0, s, i;
        if (c)
            *c = 0;
        for (c = strtok(line, " \t\r\n"); c && nt < 1024; c = strtok(NULL, " \t\r\n"))
            tok[nt++] = c;
        if (nt == 0)
            continue;
        if (!strcmp(tok[0], "when")) {
            rule_t *u;
            for (s = 1; s < nt && strcmp(tok[s], "set"); s++);
            if (s < 3 || nt < s + 3 || s - 3 > 256 || nt - s - 3 > 256)
                continue;
            rules = realloc(rules, (nrules + 1) * sizeof(rule_t));
            u = memset(&rules[nrules++], 0, sizeof(rule_t));
            u->addr = HEX(tok[1]);
            u->cmd = HEX(tok[2]);
            for (i = 3; i < s; i++)
                u->v[u->vlen++] = HEX(tok[i]);
            u->taddr = HEX(tok[s + 1]);
            u->tcmd = HEX(tok[s + 2]);
            for (i = s + 3; i < nt; i++)
                u->w[u->wlen++] = HEX(tok[i]);
        } else if (!strcmp(tok[0], "fifo") && nt >= 3) {
            last = NULL;
            reg(HEX(tok[1]), HEX(tok[2]))->fifo = 1;
        } else {
            int plus = tok[0][0] == '+';
            if (plus && !*++tok[0])
                tok[0] = NULL;
            for (s = i = 0; i < nt; i++)
                if (tok[i])
                    v[s++] = HEX(tok[i]);
            if (plus && last)
                put(last, v, s, 1);
            else if (!plus && s >= 2)
                put(last = reg(v[0], v[1]), v + 2, s - 2, 0);
        }
    }
    free(line);
    fclose(f);
    return 0;
}

static unsigned char crc8(unsigned char crc, unsigned char data)
{
    crc ^= data;
    for (int i = 0; i < 8; i++)
        crc = (crc & 0x80) ? (unsigned char)((crc << 1) ^ 0x07) : (unsigned char)(crc << 1);
    return crc;
}

/* The SMBus PEC over the address, the command, the address with the read bit (when read is not -1)
 * and n bytes. */
static unsigned char pec(int addr, int cmd, int read, const unsigned char *b, int n)
{
    unsigned char crc = crc8(crc8(0, (unsigned char)addr), (unsigned char)cmd);
    if (read >= 0)
        crc = crc8(crc, (unsigned char)read);
    for (int i = 0; i < n; i++)
        crc = crc8(crc, b[i]);
    return crc;
}

static unsigned char write_reg(unsigned char address, int cmd, const unsigned char *b, int n)
{
    int addr = address & 0xFE;
    reg_t *r;
    if (!loaded)
        load();
    if (!present(addr))
        return 1;
    if (!(r = find(addr, cmd)))
        return 2;
    if (!r->fifo && n == r->len + 1 && b[n - 1] == pec(addr, cmd, -1, b, n - 1))
        n--;
    put(r, b, n, r->fifo);
    for (int i = 0; i < nrules; i++)
        if (rules[i].addr == addr && rules[i].cmd == cmd && rules[i].vlen == n && !memcmp(rules[i].v, b, n))
            put(reg(rules[i].taddr, rules[i].tcmd), rules[i].w, rules[i].wlen, 0);
    return 0;
}

static unsigned char read_reg(unsigned char address, int cmd, uint16_t count, unsigned char *bytes)
{
    int addr = address & 0xFE, n;
    reg_t *r;
    if (!loaded)
        load();
    memset(bytes, 0xFF, count);
    if (!present(addr))
        return 1;
    if (cmd < 0 || !(r = find(addr, cmd)))
        return 2;
    n = r->fifo && r->len > count ? count : r->len;
    if (r->fifo && n == 0)
        return 0;
    memcpy(bytes, r->b, n < count ? n : count);
    if (n < count)
        bytes[n] = pec(addr, cmd, addr | 1, r->b, n);
    if (r->fifo) {
        memmove(r->b, r->b + n, r->len - n);
        r->len -= n;
    }
    return 0;
}

unsigned char MPUReset(void) { return (unsigned char)load(); }
uint64_t MPUSBGetDLLVersion(void) { return 1; }
uint16_t MPUSBGetDeviceVersion(void) { return 1; }
uint16_t MPUGetI2CFrequency(void) { return (uint16_t)frequency; }
uint16_t MPUSetI2CFrequency(uint32_t f) { frequency = f; return 0; }
uint16_t MPUSBFlashLED(void) { return 0; }

unsigned char MPUI2CWrite(unsigned char address, uint16_t byte_count, unsigned char *bytes, uint16_t send_stop)
{
    if (!loaded)
        load();
    if (!present(address & 0xFE))
        return 1;
    if (byte_count == 0)
        return 0;
    if (!find(address & 0xFE, bytes[0]))
        return 2;
    sel_cmd = bytes[0];
    if (!send_stop)
        return 0;
    return write_reg(address, bytes[0], bytes + 1, byte_count - 1);
}

unsigned char MPUI2CRead(unsigned char address, uint16_t byte_count, unsigned char *bytes, uint16_t send_stop)
{
    return read_reg(address, sel_cmd, byte_count, bytes);
}

unsigned char MPUI2CWriteArray(unsigned char address, unsigned char sub_address, uint16_t byte_count, unsigned char *bytes)
{
    return write_reg(address, sub_address, bytes, byte_count);
}

unsigned char MPUI2CReadArray(unsigned char address, unsigned char sub_address, uint16_t byte_count, unsigned char *bytes)
{
    return read_reg(address, sub_address, byte_count, bytes);
}
