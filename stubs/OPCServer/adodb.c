/*
 * Stand-in for ADO's Connection class (msado15.dll, CLSID {00000514-0000-0010-8000-00AA006D2EA4}), which is
 * not on these machines: created by CoCreateInstance of the ole32 stand-in (ole32.c) when the OLE DB
 * connection editors put the connection string they edit into a connection for the Data Links dialog.
 *
 * It answers QueryInterface for IUnknown, IDispatch and the interfaces of 002 that the connection is used
 * through (_ADO, Connection15, _Connection). Mono calls an interface's members at the slots that follow
 * IDispatch in the order 002 declares them, and _ADO declares none, so one vtable serves all three:
 * ConnectionString's get and put, Close, Execute, BeginTrans, CommitTrans, RollbackTrans, Open, OpenSchema,
 * Cancel. The object keeps the connection string that the put receives and gives a copy back from the get,
 * as a BSTR laid out as Mono's own (a 4-byte byte count before the characters, allocated with malloc, freed
 * by Mono). Every other slot answers E_NOTIMPL: no connection is ever opened.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef int32_t HRESULT;
typedef uint32_t ULONG;
typedef uint16_t WCHAR;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;

#define S_OK ((HRESULT)0)
#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define E_POINTER ((HRESULT)0x80004003)
#define E_OUTOFMEMORY ((HRESULT)0x8007000E)
#define CLASS_E_NOAGGREGATION ((HRESULT)0x80040110)

static const GUID IID_IUnknown = { 0x00000000, 0x0000, 0x0000, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_IDispatch = { 0x00020400, 0x0000, 0x0000, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_ADO = { 0x00000534, 0x0000, 0x0010, { 0x80, 0x00, 0x00, 0xAA, 0x00, 0x6D, 0x2E, 0xA4 } };
static const GUID IID_Connection15 = { 0x00000515, 0x0000, 0x0010, { 0x80, 0x00, 0x00, 0xAA, 0x00, 0x6D, 0x2E, 0xA4 } };
static const GUID IID_Connection = { 0x00000550, 0x0000, 0x0010, { 0x80, 0x00, 0x00, 0xAA, 0x00, 0x6D, 0x2E, 0xA4 } };

typedef struct AdoConnection AdoConnection;
typedef HRESULT (*NotImplementedSlot)(AdoConnection *self);
typedef struct
{
	HRESULT (*QueryInterface)(AdoConnection *self, const GUID *iid, void **object);
	ULONG (*AddRef)(AdoConnection *self);
	ULONG (*Release)(AdoConnection *self);
	NotImplementedSlot GetTypeInfoCount, GetTypeInfo, GetIDsOfNames, Invoke;
	HRESULT (*GetConnectionString)(AdoConnection *self, WCHAR **value);
	HRESULT (*PutConnectionString)(AdoConnection *self, const WCHAR *value);
	NotImplementedSlot Close, Execute, BeginTrans, CommitTrans, RollbackTrans, Open, OpenSchema, Cancel;
} AdoConnectionVtbl;

struct AdoConnection
{
	const AdoConnectionVtbl *vtbl;
	volatile ULONG references;
	WCHAR *connectionString;
	size_t length;
};

static HRESULT AdoQueryInterface(AdoConnection *self, const GUID *iid, void **object)
{
	if (object == NULL)
	{
		return E_POINTER;
	}
	if (memcmp(iid, &IID_IUnknown, sizeof(GUID)) == 0 || memcmp(iid, &IID_IDispatch, sizeof(GUID)) == 0
		|| memcmp(iid, &IID_ADO, sizeof(GUID)) == 0 || memcmp(iid, &IID_Connection15, sizeof(GUID)) == 0
		|| memcmp(iid, &IID_Connection, sizeof(GUID)) == 0)
	{
		*object = self;
		self->vtbl->AddRef(self);
		return S_OK;
	}
	*object = NULL;
	return E_NOINTERFACE;
}

static ULONG AdoAddRef(AdoConnection *self)
{
	return __sync_add_and_fetch(&self->references, 1);
}

static ULONG AdoRelease(AdoConnection *self)
{
	ULONG references = __sync_sub_and_fetch(&self->references, 1);
	if (references == 0)
	{
		free(self->connectionString);
		free(self);
	}
	return references;
}

/* The extra arguments of a slot are the caller's to clean up, so one function answers them all. */
static HRESULT AdoNotImplemented(AdoConnection *self)
{
	(void)self;
	return E_NOTIMPL;
}

static HRESULT AdoGetConnectionString(AdoConnection *self, WCHAR **value)
{
	if (value == NULL)
	{
		return E_POINTER;
	}
	uint32_t bytes = (uint32_t)(self->length * sizeof(WCHAR));
	char *block = malloc(4 + bytes + sizeof(WCHAR));
	if (block == NULL)
	{
		return E_OUTOFMEMORY;
	}
	memcpy(block, &bytes, 4);
	if (bytes > 0)
	{
		memcpy(block + 4, self->connectionString, bytes);
	}
	memset(block + 4 + bytes, 0, sizeof(WCHAR));
	*value = (WCHAR *)(block + 4);
	return S_OK;
}

/* The caller keeps (and frees) the BSTR it passes: its characters are copied. */
static HRESULT AdoPutConnectionString(AdoConnection *self, const WCHAR *value)
{
	size_t length = 0;
	if (value != NULL)
	{
		uint32_t bytes;
		memcpy(&bytes, (const char *)value - 4, 4);
		length = bytes / sizeof(WCHAR);
	}
	WCHAR *copy = malloc((length + 1) * sizeof(WCHAR));
	if (copy == NULL)
	{
		return E_OUTOFMEMORY;
	}
	if (length > 0)
	{
		memcpy(copy, value, length * sizeof(WCHAR));
	}
	copy[length] = 0;
	free(self->connectionString);
	self->connectionString = copy;
	self->length = length;
	return S_OK;
}

static const AdoConnectionVtbl AdoConnectionMethods =
{
	AdoQueryInterface, AdoAddRef, AdoRelease,
	AdoNotImplemented, AdoNotImplemented, AdoNotImplemented, AdoNotImplemented,
	AdoGetConnectionString, AdoPutConnectionString,
	AdoNotImplemented, AdoNotImplemented, AdoNotImplemented, AdoNotImplemented, AdoNotImplemented,
	AdoNotImplemented, AdoNotImplemented, AdoNotImplemented
};

/* Called by ole32.c's CoCreateInstance for ADO's Connection class id. */
HRESULT ADOCreateConnection(void *outer, const GUID *iid, void **object)
{
	if (outer != NULL)
	{
		return CLASS_E_NOAGGREGATION;
	}
	AdoConnection *connection = calloc(1, sizeof(AdoConnection));
	if (connection == NULL)
	{
		return E_OUTOFMEMORY;
	}
	connection->vtbl = &AdoConnectionMethods;
	connection->references = 1;
	HRESULT result = connection->vtbl->QueryInterface(connection, iid, object);
	connection->vtbl->Release(connection);
	return result;
}
