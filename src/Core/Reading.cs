/*
 * Collects a system's output as an ordered list of plain block objects. Each method appends one
 * block of the matching class, and a consumer must tell the blocks apart by their type. Figures
 * are kept as builder delegates, so no WPF element exists until Build is called.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Numerograph.Core
{
    /// <summary>A system's answer: tiles, headings, cards from the treatise, calculations, notes and figures, in order.</summary>
    public sealed class Reading
    {
        /// <summary>
        /// The methods below fill it with this file's block classes, in the order they are called.
        /// </summary>
        public readonly List<object> Blocks = new List<object>();

        /// <summary>
        /// The tiles array is copied into a new list.
        /// </summary>
        public void Tiles(params Tile[] tiles) { Blocks.Add(new TilesBlock { Tiles = new List<Tile>(tiles) }); }

        /// <summary>The main figure, shown beside the prose.</summary>
        public void Portrait(string title, Func<FrameworkElement> builder) { Blocks.Add(new VisualBlock(title, builder, true)); }

        public void Visual(string title, Func<FrameworkElement> builder) { Blocks.Add(new VisualBlock(title, builder, false)); }

        public void Calc(string title, string text) { Blocks.Add(new CalcBlock { Title = title, Text = text }); }

        public void Head(string text, string sub = null) { Blocks.Add(new HeadBlock { Text = text, Sub = sub }); }

        /// <summary>A card with the treatise's entry; nothing when the treatise has none.</summary>
        public void Card(BookEntry e, Tone tone, string title = null)
        {
            // A null entry adds no block. Without a title, the entry's own ToString is used.
            if (e != null) Card(title ?? e.ToString(), e.Text, tone);
        }

        public void Card(string title, string text, Tone tone) { Blocks.Add(new CardBlock { Title = title, Text = text, Tone = tone }); }

        public void Note(string text) { Blocks.Add(new NoteBlock { Text = text }); }
    }

    public sealed class Tile
    {
        public readonly string Label, Value, Note;
        public Tile(string label, string value, string note = null) { Label = label; Value = value; Note = note; }
    }

    public sealed class TilesBlock { public List<Tile> Tiles; }
    public sealed class HeadBlock { public string Text, Sub; }
    public sealed class CardBlock { public string Title, Text; public Tone Tone; }
    public sealed class CalcBlock { public string Title, Text; }
    public sealed class NoteBlock { public string Text; }

    public sealed class VisualBlock
    {
        private readonly Func<FrameworkElement> _builder;
        public readonly string Title;
        public readonly bool Portrait;
        public VisualBlock(string title, Func<FrameworkElement> builder, bool portrait) { Title = title; _builder = builder; Portrait = portrait; }
        /// <summary>
        /// Runs the stored builder on every call instead of caching its result.
        /// </summary>
        public FrameworkElement Build() { return _builder(); }
    }
}
