/*
 * Plain data holders for treatise content: blocks tagged by kind, carrying either text or table
 * rows of cells whose Span defaults to one column.
 */
using System.Collections.Generic;
namespace Numerograph.Core;
public sealed class BookEntry
{
    public string H2;
    public string H3;
    public string Group;
    public string Key;
    public override string ToString() => (Group!=null?Group+" / ":"")+Key;
    public string Text;
}
public sealed class TableCell{public string Text;public bool Header;public int Span=1;}
public sealed class BookBlock{public BlockKind Kind;public string Text;public List<List<TableCell>> Rows;}
