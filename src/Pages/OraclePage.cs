/*
 * Hosts the input form and the result area for one numbering system, reading and writing field
 * values in a shared Profile. The constructor registers every field with the profile, builds a
 * card of labelled inputs and buttons, and places the results grid _out below it. Edits are
 * written to the profile immediately and restart a 350 ms debounce timer, so a burst of typing
 * ends in a single Recompute. The Calculate button and the Return key stop the timer and recompute
 * at once. Shown copies profile values back into the controls with _loading set, so those
 * assignments are not treated as edits.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Numerograph.Core;
using Numerograph.Controls;
namespace Numerograph.Pages;
public sealed class OraclePage : UserControl
{
    private readonly NumSystem _sys;
    private readonly Profile _p;
    private readonly MainWindow _w;
    public NumSystem System=>_sys;
    private readonly Grid _out=new();
    private readonly Dictionary<string,Control> _inputs=new();
    /// <summary>
    /// True while Shown pushes profile values into the controls; the change handlers check it so
    /// they neither write back nor restart the timer.
    /// </summary>
    private bool _loading;
    private readonly DispatcherTimer _debounce=new(){Interval=TimeSpan.FromMilliseconds(350)};
    public OraclePage(NumSystem sys,Profile p,MainWindow w)
    {
        _sys=sys;_p=p;_w=w;
        foreach(var f in sys.Fields)p.Register(f);
        // Stopping on tick makes the timer fire once per pause in editing rather than repeatedly.
        _debounce.Tick+=(_,_)=>{_debounce.Stop();Recompute();};
        var g=new Grid();g.RowDefinitions.Add(new RowDefinition{Height=GridLength.Auto});g.RowDefinitions.Add(new RowDefinition{Height=new GridLength(1,GridUnitType.Star)});
        g.Children.Add(BuildInputs());
        Grid.SetRow(_out,1);g.Children.Add(_out);
        Content=g;
    }
    FrameworkElement BuildInputs()
    {
        var b=_sys.Book;
        var dp=new DockPanel();
        var bar=new StackPanel{Orientation=Orientation.Horizontal,VerticalAlignment=VerticalAlignment.Center};
        DockPanel.SetDock(bar,Dock.Right);
        var calc=new Button{Content="Calculate",Style=(Style)FindResource("AccentButton"),Margin=new Thickness(4)};
        calc.Click+=(_,_)=>{_debounce.Stop();Recompute();};
        var treatise=new Button{Content="Treatise",ToolTip="Open the treatise of this system",Margin=new Thickness(4)};
        treatise.Click+=(_,_)=>_w.OpenBook(_sys.BookNo);
        var reset=new Button{Content="Example",ToolTip="The example data from the treatise (Nikola Tesla)",Margin=new Thickness(4)};
        // After the profile is reset, Shown refreshes both the controls and the result from it.
        reset.Click+=(_,_)=>{_p.Reset(_sys.Fields);Shown();_w.ShowToast("Example data restored");};
        bar.Children.Add(calc);bar.Children.Add(treatise);bar.Children.Add(reset);
        dp.Children.Add(bar);
        var col=new StackPanel();
        col.Children.Add(new TextBlock{Text=b.Subtitle??"",Style=(Style)FindResource("Dim"),FontSize=12.5,Margin=new Thickness(0,0,12,8)});
        var wrap=new WrapPanel{VerticalAlignment=VerticalAlignment.Center};
        foreach(var f in _sys.Fields)wrap.Children.Add(FieldView(f));
        col.Children.Add(wrap);
        dp.Children.Add(col);
        return Vis.Card(dp,new Thickness(16,12,16,12),new Thickness(8,4,8,8));
    }
    FrameworkElement FieldView(Field f)
    {
        var sp=new StackPanel{Orientation=Orientation.Horizontal,Margin=new Thickness(0,2,16,2),VerticalAlignment=VerticalAlignment.Center};
        sp.Children.Add(new TextBlock{Text=f.Label,Style=(Style)FindResource("Dim"),VerticalAlignment=VerticalAlignment.Center,Margin=new Thickness(0,0,8,0)});
        Control c;
        if(f.Kind==FieldKind.Choice)
        {
            // Choice boxes wider than 200 are capped at 160.
            var cb=new ComboBox{Width=f.Width>200?160:f.Width,MinHeight=30};
            foreach(var o in f.Options)cb.Items.Add(o);
            cb.SelectionChanged+=(_,_)=>{if(!_loading&&cb.SelectedItem!=null)Changed(f,(string)cb.SelectedItem);};
            c=cb;
        }
        else
        {
            var tb=new TextBox{Width=f.Width,MinHeight=30};
            tb.TextChanged+=(_,_)=>{if(!_loading)Changed(f,tb.Text);};
            tb.KeyDown+=(_,e)=>{if(e.Key==Key.Return){_debounce.Stop();Recompute();}};
            c=tb;
        }
        if(!string.IsNullOrEmpty(f.Hint))c.ToolTip=f.Hint;
        // Keyed by field key so Shown can find each control again; if a key repeats, only the last
        // control is kept.
        _inputs[f.Key]=c;
        sp.Children.Add(c);
        return sp;
    }
    void Changed(Field f,string value)
    {
        _p[f.Key]=value;
        _debounce.Stop();
        _debounce.Start();
    }
    public void Shown()
    {
        _loading=true;
        foreach(var f in _sys.Fields)
        {
            var c=_inputs[f.Key];
            string v=_p[f.Key];
            // For a combo box, a profile value missing from the options is replaced by the first
            // option, and that option is also written back into the profile.
            if(c is TextBox tb){if(tb.Text!=v)tb.Text=v;}
            else((ComboBox)c).SelectedItem=Array.IndexOf(f.Options,v)>=0?v:_p[f.Key]=f.Options[0];
        }
        _loading=false;
        Recompute();
    }
    void Recompute()
    {
        // NeedInput is shown as a non-error "Not enough data" message, and any other exception as
        // a calculation error, so a failed compute never leaves the page without output.
        try{ReadingView.Render(_out,_sys.Compute(_p));}
        catch(NeedInput e){ReadingView.Message(_out,"Not enough data",e.Message,false);}
        catch(Exception e){ReadingView.Message(_out,"Calculation error",e.Message,true);}
    }
}
