/*
 * Stand-in for the OPC Core Components' OPCEnum (OPC server browser, CLSID
 * {13486D51-4821-11D2-A494-3CB306C10000}, interface IOPCServerList) and for the ole32 entries
 * that create it: CoCreateInstance, which Mono's COM interop calls, and CoCreateInstanceEx, which the
 * OPC clients call under Mono (006's ComActivator).
 *
 * Under Mono on Linux, Type.GetTypeFromCLSID gives a System.__ComObject type, and
 * Activator.CreateInstance on it calls CoCreateInstance from "ole32.dll". Built as libole32.so in
 * bin/, this library is found there when bin/ is on LD_LIBRARY_PATH; Mono then calls the objects
 * below through their COM vtables, as it would call the real OPCEnum.
 *
 * The server list comes from the text file named by the environment variable OPCENUM_SERVERS,
 * read at each activation. One server a line, fields separated by tabs:
 *     {CLSID}<TAB>ProgID<TAB>user type name<TAB>{CATID}[,{CATID}...]
 * Empty lines and lines starting with '#' are skipped. Any machine name is answered from the same
 * list (Mono activates COM classes locally only). Without OPCENUM_SERVERS, OPCEnum counts as not
 * installed; it and other CLSIDs give REGDB_E_CLASSNOTREG. A listed CLSID in the OPC HDA 1.0
 * category is created as the HDA server stand-in of opchda.c, one in a DA 1.0/2.0 category as the
 * DA server stand-in of opcda.c, one in the AE 1.0 category as the AE server stand-in of opcae.c.
 * ADO's Connection class is created, with or without OPCENUM_SERVERS, as the stand-in of adodb.c.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef int32_t HRESULT;
typedef uint32_t ULONG;
typedef uint16_t WCHAR;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;

#define S_OK ((HRESULT)0)
#define S_FALSE ((HRESULT)1)
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define E_POINTER ((HRESULT)0x80004003)
#define E_OUTOFMEMORY ((HRESULT)0x8007000E)
#define CLASS_E_NOAGGREGATION ((HRESULT)0x80040110)
#define REGDB_E_CLASSNOTREG ((HRESULT)0x80040154)
#define CO_E_CLASSSTRING ((HRESULT)0x800401F3)
#define CO_S_NOTALLINTERFACES ((HRESULT)0x00080012)

static const GUID IID_IUnknown = { 0x00000000, 0x0000, 0x0000, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_IEnumGUID = { 0x0002E000, 0x0000, 0x0000, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_IOPCServerList = { 0x13486D50, 0x4821, 0x11D2, { 0xA4, 0x94, 0x3C, 0xB3, 0x06, 0xC1, 0x00, 0x00 } };
static const GUID CLSID_OPCServerList = { 0x13486D51, 0x4821, 0x11D2, { 0xA4, 0x94, 0x3C, 0xB3, 0x06, 0xC1, 0x00, 0x00 } };

#define MAX_CATEGORIES 8

typedef struct
{
	GUID clsid;
	char *progId;
	char *userType;
	int categoryCount;
	GUID categories[MAX_CATEGORIES];
} ServerEntry;

static int SameGuid(const GUID *left, const GUID *right)
{
	return memcmp(left, right, sizeof(GUID)) == 0;
}

/* Parses "{XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX}" (braces optional). */
static int ParseGuid(const char *text, GUID *guid)
{
	unsigned int d1, d2, d3, b[8];
	if (*text == '{')
	{
		text++;
	}
	if (sscanf(text, "%8x-%4x-%4x-%2x%2x-%2x%2x%2x%2x%2x%2x", &d1, &d2, &d3,
		&b[0], &b[1], &b[2], &b[3], &b[4], &b[5], &b[6], &b[7]) != 11)
	{
		return 0;
	}
	guid->d1 = d1;
	guid->d2 = (uint16_t)d2;
	guid->d3 = (uint16_t)d3;
	for (int i = 0; i < 8; i++)
	{
		guid->d4[i] = (uint8_t)b[i];
	}
	return 1;
}

static char *CopyText(const char *text)
{
	size_t length = strlen(text);
	char *copy = malloc(length + 1);
	if (copy != NULL)
	{
		memcpy(copy, text, length + 1);
	}
	return copy;
}

/* Reads the list named by OPCENUM_SERVERS; a missing file gives an empty list. */
static int LoadServers(ServerEntry **servers)
{
	const char *path = getenv("OPCENUM_SERVERS");
	FILE *file = path != NULL ? fopen(path, "r") : NULL;
	char line[1024];
	int count = 0;
	*servers = NULL;
	if (file == NULL)
	{
		return 0;
	}
	while (fgets(line, sizeof line, file) != NULL)
	{
		char *fields[4] = { NULL, NULL, NULL, NULL };
		char *cursor = line;
		line[strcspn(line, "\r\n")] = '\0';
		if (line[0] == '\0' || line[0] == '#')
		{
			continue;
		}
		for (int i = 0; i < 4 && cursor != NULL; i++)
		{
			fields[i] = cursor;
			cursor = strchr(cursor, '\t');
			if (cursor != NULL)
			{
				*cursor++ = '\0';
			}
		}
		ServerEntry entry;
		memset(&entry, 0, sizeof entry);
		if (fields[0] == NULL || !ParseGuid(fields[0], &entry.clsid))
		{
			continue;
		}
		entry.progId = CopyText(fields[1] != NULL ? fields[1] : "");
		entry.userType = CopyText(fields[2] != NULL ? fields[2] : "");
		for (char *category = fields[3]; category != NULL && entry.categoryCount < MAX_CATEGORIES; )
		{
			if (ParseGuid(category, &entry.categories[entry.categoryCount]))
			{
				entry.categoryCount++;
			}
			category = strchr(category, ',');
			if (category != NULL)
			{
				category++;
			}
		}
		ServerEntry *grown = realloc(*servers, sizeof(ServerEntry) * (count + 1));
		if (grown == NULL)
		{
			break;
		}
		*servers = grown;
		(*servers)[count++] = entry;
	}
	fclose(file);
	return count;
}

/* Strings handed to the caller as LPWSTR out parameters; Mono frees them with g_free (= free). */
static WCHAR *ToWide(const char *text)
{
	size_t length = strlen(text);
	WCHAR *wide = malloc((length + 1) * sizeof(WCHAR));
	if (wide != NULL)
	{
		for (size_t i = 0; i <= length; i++)
		{
			wide[i] = (unsigned char)text[i];
		}
	}
	return wide;
}

/* ---- IEnumGUID over a fixed array of CLSIDs ---- */

typedef struct EnumGuid EnumGuid;
typedef struct
{
	HRESULT (*QueryInterface)(EnumGuid *self, const GUID *iid, void **object);
	ULONG (*AddRef)(EnumGuid *self);
	ULONG (*Release)(EnumGuid *self);
	HRESULT (*Next)(EnumGuid *self, ULONG count, GUID *items, ULONG *fetched);
	HRESULT (*Skip)(EnumGuid *self, ULONG count);
	HRESULT (*Reset)(EnumGuid *self);
	HRESULT (*Clone)(EnumGuid *self, EnumGuid **clone);
} EnumGuidVtbl;

struct EnumGuid
{
	const EnumGuidVtbl *vtbl;
	volatile ULONG references;
	ULONG position;
	ULONG count;
	GUID *items;
};

static EnumGuid *CreateEnumGuid(const GUID *items, ULONG count, ULONG position);

static HRESULT EnumQueryInterface(EnumGuid *self, const GUID *iid, void **object)
{
	if (object == NULL)
	{
		return E_POINTER;
	}
	if (SameGuid(iid, &IID_IUnknown) || SameGuid(iid, &IID_IEnumGUID))
	{
		*object = self;
		self->vtbl->AddRef(self);
		return S_OK;
	}
	*object = NULL;
	return E_NOINTERFACE;
}

static ULONG EnumAddRef(EnumGuid *self)
{
	return __sync_add_and_fetch(&self->references, 1);
}

static ULONG EnumRelease(EnumGuid *self)
{
	ULONG references = __sync_sub_and_fetch(&self->references, 1);
	if (references == 0)
	{
		free(self->items);
		free(self);
	}
	return references;
}

static HRESULT EnumNext(EnumGuid *self, ULONG count, GUID *items, ULONG *fetched)
{
	ULONG copied = 0;
	while (copied < count && self->position < self->count)
	{
		items[copied++] = self->items[self->position++];
	}
	if (fetched != NULL)
	{
		*fetched = copied;
	}
	return copied == count ? S_OK : S_FALSE;
}

static HRESULT EnumSkip(EnumGuid *self, ULONG count)
{
	ULONG left = self->count - self->position;
	self->position += count < left ? count : left;
	return count <= left ? S_OK : S_FALSE;
}

static HRESULT EnumReset(EnumGuid *self)
{
	self->position = 0;
	return S_OK;
}

static HRESULT EnumClone(EnumGuid *self, EnumGuid **clone)
{
	*clone = CreateEnumGuid(self->items, self->count, self->position);
	return *clone != NULL ? S_OK : E_OUTOFMEMORY;
}

static const EnumGuidVtbl EnumGuidMethods =
{
	EnumQueryInterface, EnumAddRef, EnumRelease, EnumNext, EnumSkip, EnumReset, EnumClone
};

static EnumGuid *CreateEnumGuid(const GUID *items, ULONG count, ULONG position)
{
	EnumGuid *enumerator = calloc(1, sizeof(EnumGuid));
	if (enumerator == NULL)
	{
		return NULL;
	}
	enumerator->items = malloc(sizeof(GUID) * (count > 0 ? count : 1));
	if (enumerator->items == NULL)
	{
		free(enumerator);
		return NULL;
	}
	if (count > 0)
	{
		memcpy(enumerator->items, items, sizeof(GUID) * count);
	}
	enumerator->vtbl = &EnumGuidMethods;
	enumerator->references = 1;
	enumerator->count = count;
	enumerator->position = position;
	return enumerator;
}

/* ---- OPCEnum: IOPCServerList ---- */

typedef struct ServerList ServerList;
typedef struct
{
	HRESULT (*QueryInterface)(ServerList *self, const GUID *iid, void **object);
	ULONG (*AddRef)(ServerList *self);
	ULONG (*Release)(ServerList *self);
	HRESULT (*EnumClassesOfCategories)(ServerList *self, ULONG implementedCount, const GUID *implemented,
		ULONG requiredCount, const GUID *required, EnumGuid **enumerator);
	HRESULT (*GetClassDetails)(ServerList *self, const GUID *clsid, WCHAR **progId, WCHAR **userType);
	HRESULT (*CLSIDFromProgID)(ServerList *self, const WCHAR *progId, GUID *clsid);
} ServerListVtbl;

struct ServerList
{
	const ServerListVtbl *vtbl;
	volatile ULONG references;
	int count;
	ServerEntry *servers;
};

static HRESULT ListQueryInterface(ServerList *self, const GUID *iid, void **object)
{
	if (object == NULL)
	{
		return E_POINTER;
	}
	if (SameGuid(iid, &IID_IUnknown) || SameGuid(iid, &IID_IOPCServerList))
	{
		*object = self;
		self->vtbl->AddRef(self);
		return S_OK;
	}
	*object = NULL;
	return E_NOINTERFACE;
}

static ULONG ListAddRef(ServerList *self)
{
	return __sync_add_and_fetch(&self->references, 1);
}

static ULONG ListRelease(ServerList *self)
{
	ULONG references = __sync_sub_and_fetch(&self->references, 1);
	if (references == 0)
	{
		for (int i = 0; i < self->count; i++)
		{
			free(self->servers[i].progId);
			free(self->servers[i].userType);
		}
		free(self->servers);
		free(self);
	}
	return references;
}

static int HasCategory(const ServerEntry *server, const GUID *category)
{
	for (int i = 0; i < server->categoryCount; i++)
	{
		if (SameGuid(&server->categories[i], category))
		{
			return 1;
		}
	}
	return 0;
}

/* A class is listed when it implements one of the implemented categories (all classes for
   (ULONG)-1) and every required category. */
static HRESULT ListEnumClassesOfCategories(ServerList *self, ULONG implementedCount, const GUID *implemented,
	ULONG requiredCount, const GUID *required, EnumGuid **enumerator)
{
	GUID *found = malloc(sizeof(GUID) * (self->count > 0 ? self->count : 1));
	ULONG foundCount = 0;
	if (enumerator == NULL)
	{
		free(found);
		return E_POINTER;
	}
	if (found == NULL)
	{
		return E_OUTOFMEMORY;
	}
	for (int i = 0; i < self->count; i++)
	{
		int matches = implementedCount == (ULONG)-1;
		for (ULONG c = 0; !matches && c < implementedCount; c++)
		{
			matches = HasCategory(&self->servers[i], &implemented[c]);
		}
		for (ULONG c = 0; matches && requiredCount != (ULONG)-1 && c < requiredCount; c++)
		{
			matches = HasCategory(&self->servers[i], &required[c]);
		}
		if (matches)
		{
			found[foundCount++] = self->servers[i].clsid;
		}
	}
	*enumerator = CreateEnumGuid(found, foundCount, 0);
	free(found);
	return *enumerator != NULL ? S_OK : E_OUTOFMEMORY;
}

static HRESULT ListGetClassDetails(ServerList *self, const GUID *clsid, WCHAR **progId, WCHAR **userType)
{
	for (int i = 0; i < self->count; i++)
	{
		if (SameGuid(&self->servers[i].clsid, clsid))
		{
			*progId = ToWide(self->servers[i].progId);
			*userType = ToWide(self->servers[i].userType);
			return S_OK;
		}
	}
	*progId = NULL;
	*userType = NULL;
	return REGDB_E_CLASSNOTREG;
}

static HRESULT ListCLSIDFromProgID(ServerList *self, const WCHAR *progId, GUID *clsid)
{
	for (int i = 0; i < self->count; i++)
	{
		const char *name = self->servers[i].progId;
		size_t k = 0;
		while (name[k] != '\0' && progId[k] == (unsigned char)name[k])
		{
			k++;
		}
		if (name[k] == '\0' && progId[k] == 0)
		{
			*clsid = self->servers[i].clsid;
			return S_OK;
		}
	}
	return CO_E_CLASSSTRING;
}

static const ServerListVtbl ServerListMethods =
{
	ListQueryInterface, ListAddRef, ListRelease, ListEnumClassesOfCategories, ListGetClassDetails, ListCLSIDFromProgID
};

/* OPC HDA, DA and AE stand-ins (opchda.c, opcda.c, opcae.c): answer the CLSIDs that the list names
   under the HDA 1.0, a DA 1.0/2.0 or the AE 1.0 category. */
HRESULT OPCHDACreateServer(const char *vendor, void *outer, const GUID *iid, void **object);
HRESULT OPCDACreateServer(const char *vendor, void *outer, const GUID *iid, void **object);
HRESULT OPCAECreateServer(const char *vendor, void *outer, const GUID *iid, void **object);
static const GUID CATID_OPCHDAServer10 = { 0x7DE5B060, 0xE089, 0x11D2, { 0xA5, 0xE6, 0x00, 0x00, 0x86, 0x33, 0x93, 0x99 } };
static const GUID CATID_OPCDAServer10 = { 0x63D5F430, 0xCFE4, 0x11D1, { 0xB2, 0xC8, 0x00, 0x60, 0x08, 0x3B, 0xA1, 0xFB } };
static const GUID CATID_OPCDAServer20 = { 0x63D5F432, 0xCFE4, 0x11D1, { 0xB2, 0xC8, 0x00, 0x60, 0x08, 0x3B, 0xA1, 0xFB } };
static const GUID CATID_OPCAEServer10 = { 0x58E13251, 0xAC87, 0x11D1, { 0x84, 0xD5, 0x00, 0x60, 0x8C, 0xB8, 0xA7, 0xE9 } };

static HRESULT CreateListedServer(const GUID *clsid, void *outer, const GUID *iid, void **object)
{
	ServerEntry *servers;
	int count = LoadServers(&servers);
	HRESULT result = REGDB_E_CLASSNOTREG;
	for (int i = 0; i < count; i++)
	{
		if (result == REGDB_E_CLASSNOTREG && SameGuid(&servers[i].clsid, clsid) && HasCategory(&servers[i], &CATID_OPCHDAServer10))
		{
			result = OPCHDACreateServer(servers[i].userType, outer, iid, object);
		}
		else if (result == REGDB_E_CLASSNOTREG && SameGuid(&servers[i].clsid, clsid)
			&& (HasCategory(&servers[i], &CATID_OPCDAServer10) || HasCategory(&servers[i], &CATID_OPCDAServer20)))
		{
			result = OPCDACreateServer(servers[i].userType, outer, iid, object);
		}
		else if (result == REGDB_E_CLASSNOTREG && SameGuid(&servers[i].clsid, clsid) && HasCategory(&servers[i], &CATID_OPCAEServer10))
		{
			result = OPCAECreateServer(servers[i].userType, outer, iid, object);
		}
		free(servers[i].progId);
		free(servers[i].userType);
	}
	free(servers);
	return result;
}

/* ADO's Connection class (adodb.c). */
HRESULT ADOCreateConnection(void *outer, const GUID *iid, void **object);
static const GUID CLSID_ADOConnection = { 0x00000514, 0x0000, 0x0010, { 0x80, 0x00, 0x00, 0xAA, 0x00, 0x6D, 0x2E, 0xA4 } };

HRESULT CoCreateInstance(const GUID *clsid, void *outer, ULONG context, const GUID *iid, void **object)
{
	if (object == NULL)
	{
		return E_POINTER;
	}
	*object = NULL;
	if (SameGuid(clsid, &CLSID_ADOConnection))
	{
		return ADOCreateConnection(outer, iid, object);
	}
	if (getenv("OPCENUM_SERVERS") == NULL)
	{
		return REGDB_E_CLASSNOTREG;
	}
	if (!SameGuid(clsid, &CLSID_OPCServerList))
	{
		return CreateListedServer(clsid, outer, iid, object);
	}
	if (outer != NULL)
	{
		return CLASS_E_NOAGGREGATION;
	}
	ServerList *list = calloc(1, sizeof(ServerList));
	if (list == NULL)
	{
		return E_OUTOFMEMORY;
	}
	list->vtbl = &ServerListMethods;
	list->references = 1;
	list->count = LoadServers(&list->servers);
	HRESULT result = list->vtbl->QueryInterface(list, iid, object);
	list->vtbl->Release(list);
	return result;
}

/* Creates the object as CoCreateInstance does and asks it for each interface of the list; the server
   name is not read. */
typedef struct { const GUID *iid; void *object; HRESULT result; } MULTI_QI;
typedef struct { HRESULT (*QueryInterface)(void *self, const GUID *iid, void **object); ULONG (*AddRef)(void *self); ULONG (*Release)(void *self); } UnknownVtbl;

HRESULT CoCreateInstanceEx(const GUID *clsid, void *outer, ULONG context, void *server, ULONG count, MULTI_QI *results)
{
	const UnknownVtbl **object = NULL;
	HRESULT result = CoCreateInstance(clsid, outer, context, &IID_IUnknown, (void **)&object);
	ULONG found = 0;
	for (ULONG i = 0; i < count; i++)
	{
		results[i].object = NULL;
		results[i].result = result < 0 ? result : (*object)->QueryInterface(object, results[i].iid, &results[i].object);
		found += results[i].result >= 0;
	}
	if (result < 0)
	{
		return result;
	}
	(*object)->Release(object);
	return found == count ? S_OK : found > 0 ? CO_S_NOTALLINTERFACES : E_NOINTERFACE;
}
