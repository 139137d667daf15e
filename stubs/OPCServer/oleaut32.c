/*
 * Stand-in for the one oleaut32 entry that the OPC clients call: VariantClear, which frees what a
 * VARIANT handed over by an OPC server holds (DllImport("oleaut32.dll"), found as
 * bin/liboleaut32.so when bin/ is on LD_LIBRARY_PATH). Strings (VT_BSTR) are laid out as Mono's
 * own BSTRs are: a 4-byte byte count before the characters, allocated with malloc.
 */
#include <stdint.h>
#include <stdlib.h>

typedef int32_t HRESULT;

#define VT_EMPTY 0
#define VT_BSTR 8
#define VT_DISPATCH 9
#define VT_UNKNOWN 13
#define VT_BYREF 0x4000

typedef struct Unknown Unknown;
typedef struct
{
	HRESULT (*QueryInterface)(Unknown *self, const void *iid, void **object);
	uint32_t (*AddRef)(Unknown *self);
	uint32_t (*Release)(Unknown *self);
} UnknownVtbl;
struct Unknown
{
	const UnknownVtbl *vtbl;
};

typedef struct
{
	uint16_t vt;
	uint16_t reserved[3];
	union
	{
		void *pointer;
		Unknown *unknown;
		int64_t integer;
	} value;
} VARIANT;

HRESULT VariantClear(VARIANT *variant)
{
	if (variant == NULL)
	{
		return 0;
	}
	if ((variant->vt & VT_BYREF) == 0)
	{
		if (variant->vt == VT_BSTR && variant->value.pointer != NULL)
		{
			free((char *)variant->value.pointer - 4);
		}
		else if ((variant->vt == VT_UNKNOWN || variant->vt == VT_DISPATCH) && variant->value.unknown != NULL)
		{
			variant->value.unknown->vtbl->Release(variant->value.unknown);
		}
	}
	variant->vt = VT_EMPTY;
	variant->value.integer = 0;
	return 0;
}
