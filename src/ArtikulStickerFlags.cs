/*
 * Sticker bits that can be OR'ed together, e.g. NEW | BEST is 5.
 */
using System;

[Flags]
public enum ArtikulStickerFlags
{
	NEW = 1,
	SPECIAL = 2,
	BEST = 4,
	FRIENDS = 8,
	RECOMMENDED = 16,
}
