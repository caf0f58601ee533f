/* Stand-in for the Optimus Maximus driver's connection point: a native COM IConnectionPoint that keeps the
   sinks advised to it and hands them back to the stand-in keyboard (KeyboardDevice.cs), which raises the
   keyboard's events on them. It is native, as the driver's is, so that Mono hands it to the event provider
   as a COM object. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define MAX_SINKS 64
#define E_NOTIMPL ((int32_t) 0x80004001)
#define E_NOINTERFACE ((int32_t) 0x80004002)
#define CONNECT_E_NOCONNECTION ((int32_t) 0x80040200)
#define CONNECT_E_ADVISELIMIT ((int32_t) 0x80040201)

typedef struct { uint32_t data1; uint16_t data2, data3; uint8_t data4[8]; } Guid;
typedef struct Unknown { const struct UnknownVtbl *vtbl; } Unknown;
typedef struct UnknownVtbl
{
    int32_t (*QueryInterface)(Unknown *self, const Guid *iid, void **object);
    uint32_t (*AddRef)(Unknown *self);
    uint32_t (*Release)(Unknown *self);
} UnknownVtbl;
typedef struct
{
    const void *const *vtbl;
    uint32_t references;
    Unknown *sinks[MAX_SINKS];
} ConnectionPoint;

static const Guid IID_IUnknown = { 0x00000000, 0x0000, 0x0000, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const Guid IID_IConnectionPoint = { 0xB196B286, 0xBAB4, 0x101A, { 0xB6, 0x9C, 0x00, 0xAA, 0x00, 0x34, 0x1D, 0x07 } };

static uint32_t add_ref(ConnectionPoint *self)
{
    return ++self->references;
}

static uint32_t release(ConnectionPoint *self)
{
    uint32_t references = --self->references;
    if (references == 0)
    {
        for (int i = 0; i < MAX_SINKS; i++)
        {
            if (self->sinks[i])
            {
                self->sinks[i]->vtbl->Release(self->sinks[i]);
            }
        }
        free(self);
    }
    return references;
}

static int32_t query_interface(ConnectionPoint *self, const Guid *iid, void **object)
{
    if (memcmp(iid, &IID_IUnknown, sizeof(Guid)) != 0 && memcmp(iid, &IID_IConnectionPoint, sizeof(Guid)) != 0)
    {
        *object = NULL;
        return E_NOINTERFACE;
    }
    add_ref(self);
    *object = self;
    return 0;
}

static int32_t not_implemented(void)
{
    return E_NOTIMPL;
}

static int32_t advise(ConnectionPoint *self, Unknown *sink, uint32_t *cookie)
{
    for (int i = 0; i < MAX_SINKS; i++)
    {
        if (!self->sinks[i])
        {
            sink->vtbl->AddRef(sink);
            self->sinks[i] = sink;
            *cookie = i + 1;
            return 0;
        }
    }
    return CONNECT_E_ADVISELIMIT;
}

static int32_t unadvise(ConnectionPoint *self, uint32_t cookie)
{
    if (cookie < 1 || cookie > MAX_SINKS || !self->sinks[cookie - 1])
    {
        return CONNECT_E_NOCONNECTION;
    }
    Unknown *sink = self->sinks[cookie - 1];
    self->sinks[cookie - 1] = NULL;
    sink->vtbl->Release(sink);
    return 0;
}

/* IUnknown, then GetConnectionInterface, GetConnectionPointContainer, Advise, Unadvise, EnumConnections. */
static const void *const vtbl[] =
{
    query_interface, add_ref, release, not_implemented, not_implemented, advise, unadvise, not_implemented
};

ConnectionPoint *connection_point_create(void)
{
    ConnectionPoint *self = calloc(1, sizeof(ConnectionPoint));
    self->vtbl = vtbl;
    self->references = 1;
    return self;
}

/* Copies the advised sinks, at most max of them, into sinks; returns how many. */
int connection_point_sinks(ConnectionPoint *self, Unknown **sinks, int max)
{
    int count = 0;
    for (int i = 0; i < MAX_SINKS && count < max; i++)
    {
        if (self->sinks[i])
        {
            sinks[count++] = self->sinks[i];
        }
    }
    return count;
}
