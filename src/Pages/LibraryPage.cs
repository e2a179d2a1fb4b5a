/*
 * Shows a two-pane reader, with a list of eleven treatises on the left and the selected one
 * rendered as a flow document on the right. The constructor adds one list item per book and tags
 * it with its book number. The list's selection handler calls Show, which rebuilds the whole
 * document from that book's blocks on every selection. Open only changes the selected index, so it
 * reaches Show through that same handler. TableOf turns table blocks into document tables, sizing
 * the columns from the widest row.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Numerograph.Core;
using Numerograph.Controls;
namespace Numerograph.Pages;
public sealed class LibraryPage : UserControl
{
    private readonly ListBox _list = new(){Background=Brushes.Transparent,BorderThickness=new Thickness(0),Padding=new Thickness(0)};
    private readonly FlowDocumentScrollViewer _viewer=new(){VerticalScrollBarVisibility=ScrollBarVisibility.Auto,IsToolBarVisible=false};
    public LibraryPage()
    {
        var g=new Grid();g.ColumnDefinitions.Add(new ColumnDefinition{Width=new GridLength(270)});g.ColumnDefinitions.Add(new ColumnDefinition());
        // Books are numbered 1 to 11, and the Tag keeps that number so a selection maps back to
        // Book.Get without relying on item position.
        for(int i=1;i<=11;i++)
        {
            var b=Book.Get(i);
            var sp=new StackPanel();
            sp.Children.Add(new TextBlock{Text=Roman(i)+". "+b.Title,FontFamily=new FontFamily("Segoe UI Semibold"),TextWrapping=TextWrapping.Wrap});
            sp.Children.Add(new TextBlock{Text=b.Subtitle,Style=(Style)FindResource("Dim"),FontSize=11,MaxHeight=30,TextTrimming=TextTrimming.WordEllipsis});
            _list.Items.Add(new ListBoxItem{Content=sp,Tag=i});
        }
        // The pattern check skips a null SelectedItem, such as when the selection is cleared.
        _list.SelectionChanged+=(s,e)=>{if(_list.SelectedItem is ListBoxItem it)Show((int)it.Tag);};
        g.Children.Add(Vis.Card(_list,new Thickness(8),new Thickness(8)));
        var doc=Vis.Card(_viewer,new Thickness(8,8,4,8),new Thickness(8));
        Grid.SetColumn(doc,1);
        g.Children.Add(doc);
        Content=g;
        // The handler is attached before this line, so setting the index here triggers the first
        // Show and book 1 is displayed on load.
        _list.SelectedIndex=0;
    }
    /// <summary>
    /// Converts the one-based book number to a zero-based index; for example, book 3 selects index
    /// 2.
    /// </summary>
    public void Open(int no) { _list.SelectedIndex=no-1; }
    /// <summary>
    /// Index 0 is empty so that r[n] lines up with n; 12 and above fall back to decimal digits, so
    /// 12 gives "12".
    /// </summary>
    private static string Roman(int n){string[] r={"","I","II","III","IV","V","VI","VII","VIII","IX","X","XI"};return n<r.Length?r[n]:n.ToString();}
    private void Show(int no)
    {
        var b=Book.Get(no);
        var ink=Vis.Res("Ink");var dim=Vis.Res("InkDim");var gold=Vis.Res("Gold");var em=Vis.Res("Emerald");
        // The very large ColumnWidth keeps the text in a single column rather than letting the
        // viewer split it into several.
        var doc=new FlowDocument{FontFamily=new FontFamily("Cambria"),FontSize=15.5,Foreground=ink,PagePadding=new Thickness(28,16,28,40),ColumnWidth=10000,TextAlignment=TextAlignment.Left,LineHeight=23};
        doc.Blocks.Add(new Paragraph(new Run(b.Title)){FontSize=30,Foreground=gold,TextAlignment=TextAlignment.Center,Margin=new Thickness(0,6,0,2)});
        if(b.Subtitle!=null)doc.Blocks.Add(new Paragraph(new Run(b.Subtitle)){FontStyle=FontStyles.Italic,Foreground=dim,TextAlignment=TextAlignment.Center,Margin=new Thickness(0,0,0,10)});
        doc.Blocks.Add(new Paragraph(new Run("✦   ✦   ✦")){Foreground=gold,TextAlignment=TextAlignment.Center});
        // Each block becomes one styled paragraph or table: Lead and Para share the body style,
        // Item gets a bullet prefix, and a kind with no case adds nothing.
        foreach(var bl in b.Blocks)
        {
            switch(bl.Kind)
            {
                case BlockKind.H2:doc.Blocks.Add(new Paragraph(new Run(bl.Text)){FontSize=22,Foreground=gold,Margin=new Thickness(0,26,0,8)});break;
                case BlockKind.H3:doc.Blocks.Add(new Paragraph(new Run(bl.Text)){FontSize=17,FontWeight=FontWeights.SemiBold,Foreground=em,Margin=new Thickness(0,16,0,6)});break;
                case BlockKind.Lead:case BlockKind.Para:doc.Blocks.Add(new Paragraph(new Run(bl.Text)){Margin=new Thickness(0,0,0,10),TextAlignment=TextAlignment.Justify});break;
                case BlockKind.Box:doc.Blocks.Add(new Paragraph(new Run(bl.Text)){Background=new SolidColorBrush(Color.FromArgb(24,255,255,255)),BorderBrush=new SolidColorBrush(Color.FromArgb(64,244,201,93)),BorderThickness=new Thickness(1),Padding=new Thickness(12,8,12,8),Margin=new Thickness(0,6,0,12)});break;
                case BlockKind.Calc:doc.Blocks.Add(new Paragraph(new Run(bl.Text)){FontFamily=new FontFamily("Consolas"),FontSize=13,LineHeight=18,Background=new SolidColorBrush(Color.FromArgb(34,0,0,0)),BorderBrush=new SolidColorBrush(Color.FromArgb(51,255,255,255)),BorderThickness=new Thickness(1),Padding=new Thickness(10,8,10,8),Margin=new Thickness(0,4,0,12)});break;
                case BlockKind.Caption:doc.Blocks.Add(new Paragraph(new Run(bl.Text)){FontStyle=FontStyles.Italic,FontSize=13.5,Foreground=dim,TextAlignment=TextAlignment.Center,Margin=new Thickness(30,4,30,14)});break;
                case BlockKind.Item:doc.Blocks.Add(new Paragraph(new Run("•  "+bl.Text)){Margin=new Thickness(18,0,0,6)});break;
                case BlockKind.Term:doc.Blocks.Add(new Paragraph(new Run(bl.Text)){FontWeight=FontWeights.SemiBold,Foreground=gold,Margin=new Thickness(0,10,0,2)});break;
                case BlockKind.Def:doc.Blocks.Add(new Paragraph(new Run(bl.Text)){Margin=new Thickness(18,0,0,6),TextAlignment=TextAlignment.Justify});break;
                case BlockKind.Table:doc.Blocks.Add(TableOf(bl,gold));break;
            }
        }
        _viewer.Document=doc;
    }
    /// <summary>
    /// Builds a table whose column count is the largest sum of spans over all rows; rows [A span 2]
    /// and [B, C, D] give 3 columns.
    /// </summary>
    private static Table TableOf(BookBlock bl,Brush gold)
    {
        var t=new Table{CellSpacing=0,Margin=new Thickness(0,6,0,14),FontSize=14};
        int cols=0;foreach(var r in bl.Rows){int s=0;foreach(var c in r)s+=c.Span;cols=System.Math.Max(cols,s);}
        for(int i=0;i<cols;i++)t.Columns.Add(new TableColumn());
        // With exactly two columns, the first gets a quarter of the width and the second three
        // quarters (1:3 stars); any other count keeps the default widths.
        if(cols==2){t.Columns[0].Width=new GridLength(1,GridUnitType.Star);t.Columns[1].Width=new GridLength(3,GridUnitType.Star);}
        var grp=new TableRowGroup();
        var border=new SolidColorBrush(Color.FromArgb(48,255,255,255));
        foreach(var r in bl.Rows)
        {
            var row=new TableRow();
            foreach(var c in r)
            {
                var p=new Paragraph(new Run(c.Text)){Margin=new Thickness(0)};
                if(c.Header){p.FontWeight=FontWeights.SemiBold;p.Foreground=gold;}
                // The full name is needed because Numerograph.Core also defines a TableCell type.
                // Header cells get a faint background and others get none.
                row.Cells.Add(new System.Windows.Documents.TableCell(p){ColumnSpan=c.Span,Padding=new Thickness(8,5,8,5),BorderBrush=border,BorderThickness=new Thickness(.5),Background=c.Header?new SolidColorBrush(Color.FromArgb(22,255,255,255)):null});
            }
            grp.Rows.Add(row);
        }
        t.RowGroups.Add(grp);
        return t;
    }
}
