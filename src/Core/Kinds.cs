/*
 * Declares the value sets for field kinds, content block kinds and tones.
 */
namespace Numerograph.Core;

public enum FieldKind { Text, Date, Choice }

public enum BlockKind { H2, H3, Lead, Para, Box, Calc, Caption, Item, Term, Def, Table }

public enum Tone { Gold, Emerald, Rose, Ghost }
