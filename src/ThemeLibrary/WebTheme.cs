/*
 * Turns a theme into web pages coloured like its WPF windows. Variables builds the theme's
 * resource dictionary and maps its brushes, thicknesses, radii, fonts and shadows to --tl- custom
 * properties on :root. The fixed Controls stylesheet reads only those properties. DecorJson writes
 * a recipe of backdrop layers that the embedded Script paints onto a canvas. Document, Css, Export
 * and UpdateScript combine these three pieces in different ways: inline in one page, as separate
 * files, or as a script that recolours a page already open. The pieces meet through fixed ids
 * (tl-vars, tl-backdrop, tl-frame), so a page that lacks them loses the matching part.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;

namespace ThemeLibrary
{
    /// <summary>
    /// The styles of WPF client windows and the styles of web windows are the same colours: the theme is a small CSS
    /// file with custom properties, another file with the procedural backdrop, and a background beneath the page.
    /// </summary>
    public static class WebTheme
    {
        /// <summary>
        /// Every number formatted with this culture uses a point as its decimal mark (0.5, not
        /// 0,5), whatever the machine's locale, so the CSS and JSON stay parseable.
        /// </summary>
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>
        /// An html page: the theme inline and the small script. Tests and <see cref="Demo"/>.
        /// </summary>
        public static string Page(Theme theme, string bodyHtml, string title = null)
        {
            // An ordinary page has no class on html, so the body keeps its content padding, and
            // the backdrop canvas and frame are shown.
            return Document(theme, bodyHtml, title, false, false);
        }

        /// <summary>
        /// A program page: there is no host with a frame and a loose margin around it, so the html element gets a
        /// class: html.tl-app removes the margin. A menu column and frames connected edge to edge.
        /// </summary>
        public static string AppPage(Theme theme, string bodyHtml, string title = null, bool seeThrough = false)
        {
            // seeThrough only takes effect here. It adds tl-see-through next to tl-app, which
            // hides the canvas and the frame and paints --tl-host-bg (transparent when unset)
            // beneath the page.
            return Document(theme, bodyHtml, title, true, seeThrough);
        }

        /// <summary>
        /// Builds the page in one pass. The order matters: the variables block comes before the
        /// controls block, and the script comes after the canvas it looks up.
        /// </summary>
        static string Document(Theme theme, string bodyHtml, string title, bool app, bool seeThrough = false)
        {
            var b = new StringBuilder();
            // With app false, cls is null and no class attribute is written; seeThrough without
            // app is ignored. For example, app true and seeThrough true give class="tl-app
            // tl-see-through".
            string cls = app ? (seeThrough ? "tl-app tl-see-through" : "tl-app") : null;
            // data-tl-theme marks the page as themed, and the script that UpdateScript returns
            // does nothing on a page without it.
            b.Append("<!doctype html>\n<html lang=\"ru\" data-tl-theme")
             .Append(cls != null ? " class=\"" + cls + "\"" : "").Append(">\n<head>\n<meta charset=\"utf-8\">\n");
            b.Append("<meta name=\"viewport\" content=\"width=device-width, initial-scale=1\">\n");
            // The title falls back to the theme name and is escaped, so a name containing < or &
            // cannot break the head.
            b.Append("<title>").Append(Html(title ?? theme.Name)).Append("</title>\n");
            // The variables have their own style element with id tl-vars, so UpdateScript can
            // replace only this text and leave the much larger controls stylesheet untouched.
            b.Append("<style id=\"tl-vars\">").Append(Variables(theme)).Append("</style>\n");
            // The controls stylesheet is the same constant for every theme; only the tl-vars block
            // differs between themes.
            b.Append("<style id=\"tl-controls\">").Append(Controls).Append("</style>\n");
            // The stylesheet pins both elements with position:fixed: the canvas at z-index -1
            // behind the page, and the frame at 1000 above it with pointer-events off, so clicks
            // pass through the frame to the content.
            b.Append("</head>\n<body>\n<canvas id=\"tl-backdrop\"></canvas>\n<div id=\"tl-frame\"></div>\n");
            // bodyHtml is inserted as it is, without escaping, because callers pass markup.
            b.Append("<main class=\"tl-content\">\n").Append(bodyHtml).Append("\n</main>\n");
            // TL.decor runs before TL.init. At that moment the canvas context has not been
            // fetched, so decor only stores the recipe and starts loading pattern images, and its
            // draw returns early. init then finds the canvas, sizes it to the window, seeds the
            // stars and draws with the stored recipe.
            b.Append("<script id=\"tl-script\">").Append(Script).Append("\nTL.decor(").Append(DecorJson(theme)).Append(");TL.init();</script>\n");
            b.Append("</body>\n</html>\n");
            return b.ToString();
        }

        #region the CSS that is identical for every theme (the colours are variables on :root)
        /// <summary>
        /// Colours, radii, paddings and shadows come from the --tl- properties; this one file gives the controls their
        /// shapes, so the same stylesheet serves every theme.
        /// </summary>
        const string Controls = @"
*{box-sizing:border-box}
[hidden]{display:none !important}
html,body{margin:0;min-height:100%}
body{background:var(--tl-window-bg);background-attachment:fixed;color:var(--tl-text);font-family:var(--tl-font);font-size:var(--tl-font-size);line-height:1.45;padding:var(--tl-content-pad);-webkit-font-smoothing:antialiased}
::selection{background:var(--tl-selection)}
#tl-backdrop{position:fixed;left:0;top:0;width:100vw;height:100vh;z-index:-1;pointer-events:none}
#tl-frame{position:fixed;inset:0;pointer-events:none;z-index:1000;border-style:solid;border-color:transparent;border-width:var(--tl-frame-width);border-image-source:var(--tl-frame-image);border-image-slice:var(--tl-frame-slice);border-image-repeat:round}
.tl-content{position:relative}
h1{font-family:var(--tl-h1-font,var(--tl-font-heading));font-size:var(--tl-h1-size,28px);font-weight:var(--tl-h1-weight,300);color:var(--tl-h1-color,var(--tl-text));text-transform:var(--tl-h1-case);letter-spacing:var(--tl-h1-spacing);margin:0 0 .4em}
h2{font-family:var(--tl-h2-font,var(--tl-font-heading));font-size:var(--tl-h2-size,20px);font-weight:var(--tl-h2-weight,400);color:var(--tl-h2-color,var(--tl-text));text-transform:var(--tl-h2-case);letter-spacing:var(--tl-h2-spacing);margin:1em 0 .4em}
h3{font-family:var(--tl-card-title-font,var(--tl-font-heading));font-size:var(--tl-card-title-size,15px);font-weight:var(--tl-card-title-weight,600);color:var(--tl-card-title-color,var(--tl-text));text-transform:var(--tl-card-title-case);letter-spacing:var(--tl-card-title-spacing);margin:0 0 .8em}
p{margin:.5em 0}
.tl-dim,small{color:var(--tl-text-dim)}
small{font-size:var(--tl-font-small)}
a{color:var(--tl-accent)}
hr{border:0;border-top:1px solid var(--tl-separator);margin:1em 0}
code,pre,kbd{font-family:var(--tl-font-mono)}
label{display:block;color:var(--tl-label);font-size:var(--tl-font-small);margin:.6em 0}
label>input:not([type=checkbox]):not([type=radio]),label>select,label>textarea,label>progress{display:block;width:100%;margin-top:4px}
label.tl-inline{display:inline-flex;align-items:center;gap:6px;color:var(--tl-text);font-size:var(--tl-font-size);margin:.2em 1.2em .2em 0;cursor:pointer}
.tl-columns{display:grid;grid-template-columns:repeat(auto-fit,minmax(320px,1fr));gap:16px}
/* no overflow:hidden on cards: a rounded clip on a GPU layer gives dark square corners in WebView2 */
.tl-card{position:relative;background:var(--tl-card-bg);border:0;border-radius:var(--tl-card-radius);padding:var(--tl-card-pad);box-shadow:var(--tl-card-shadow,none);margin-bottom:16px}
.tl-card::before{content:'';position:absolute;inset:0;background:var(--tl-card-gloss,none);pointer-events:none;border-radius:inherit}
.tl-card>*{position:relative}
/* the edge is a masked ring: works for a colour and for a gradient (border-color cannot take a gradient) */
.tl-card::after{content:'';position:absolute;inset:0;border-radius:inherit;padding:var(--tl-card-border-w);background:var(--tl-card-border);-webkit-mask:linear-gradient(#000 0 0) content-box,linear-gradient(#000 0 0);-webkit-mask-composite:xor;mask-composite:exclude;pointer-events:none}
button,.tl-button{appearance:none;display:inline-flex;align-items:center;justify-content:center;gap:6px;background:var(--tl-btn-gloss,none),var(--tl-btn-bg);color:var(--tl-btn-fg);border:var(--tl-btn-border-w) solid var(--tl-btn-border);border-radius:var(--tl-btn-radius);padding:var(--tl-btn-pad);font-family:var(--tl-btn-font,var(--tl-font));font-size:var(--tl-btn-size,var(--tl-font-size));font-weight:var(--tl-btn-weight,400);line-height:1.2;cursor:pointer;margin:2px 0;transition:box-shadow .15s,filter .15s}
button:hover{background:var(--tl-btn-hover,none),var(--tl-btn-gloss,none),var(--tl-btn-bg);border-color:var(--tl-btn-border-hover,var(--tl-btn-border));box-shadow:var(--tl-btn-hover-shadow,none)}
button:active{background:var(--tl-btn-pressed,none),var(--tl-btn-bg)}
button.tl-accent{background:var(--tl-abtn-bg);border-color:var(--tl-abtn-border);color:var(--tl-abtn-fg);box-shadow:var(--tl-abtn-shadow,none)}
button.tl-accent:hover{box-shadow:var(--tl-abtn-hover-shadow,var(--tl-abtn-shadow,none));filter:brightness(1.08)}
button.tl-success{background:var(--tl-sbtn-bg);border-color:var(--tl-sbtn-border);color:var(--tl-sbtn-fg)}
button.tl-danger{background:var(--tl-dbtn-bg);border-color:var(--tl-dbtn-border);color:var(--tl-dbtn-fg)}
button.tl-success:hover,button.tl-danger:hover{filter:brightness(1.1)}
button:disabled{opacity:.45;cursor:default;filter:none;box-shadow:none}
input[type=text],input[type=search],input[type=number],input[type=password],input[type=email],input[type=url],input[type=date],input[type=time],textarea,select{appearance:none;background:var(--tl-field-bg);color:var(--tl-field-fg,var(--tl-text));border:var(--tl-field-border-w) solid var(--tl-field-border);border-radius:var(--tl-field-radius);padding:var(--tl-field-pad);font-family:var(--tl-field-font,var(--tl-font));font-size:var(--tl-field-size,var(--tl-font-size));outline:none;transition:border-color .15s,box-shadow .15s}
input:focus,textarea:focus,select:focus{border-color:var(--tl-field-border-focus);box-shadow:var(--tl-field-focus-shadow,none)}
input::placeholder,textarea::placeholder{color:var(--tl-text-dim);opacity:.8}
input::selection,textarea::selection{background:var(--tl-field-selection,var(--tl-selection))}
select{background-image:linear-gradient(45deg,transparent 50%,var(--tl-text-dim) 50%),linear-gradient(135deg,var(--tl-text-dim) 50%,transparent 50%);background-position:calc(100% - 16px) 55%,calc(100% - 11px) 55%;background-size:5px 5px;background-repeat:no-repeat;padding-right:28px}
select{background-color:transparent}select{background-color:var(--tl-popup-solid)}
option{background:var(--tl-popup-solid);color:var(--tl-text)}
input[type=checkbox],input[type=radio]{appearance:none;width:18px;height:18px;margin:0;flex:none;border:1px solid var(--tl-check-border);background:var(--tl-check-bg);border-radius:var(--tl-check-radius);display:inline-grid;place-content:center;cursor:pointer;vertical-align:middle}
input[type=radio]{border-radius:50%}
input[type=checkbox]:checked,input[type=radio]:checked{background:var(--tl-check-on);border-color:var(--tl-check-on)}
input[type=checkbox]:checked::before{content:'';width:10px;height:10px;background:var(--tl-check-mark);clip-path:polygon(14% 44%,0 65%,50% 100%,100% 16%,80% 0,43% 62%)}
input[type=radio]:checked::before{content:'';width:8px;height:8px;border-radius:50%;background:var(--tl-radio-dot,var(--tl-check-mark))}
input[type=checkbox].tl-switch{width:40px;height:22px;border-radius:11px;background:var(--tl-switch-track);border:1px solid var(--tl-switch-track-border,var(--tl-check-border));place-content:center start;padding:0 3px;transition:background .15s}
input[type=checkbox].tl-switch::before{content:'';width:14px;height:14px;border-radius:50%;background:var(--tl-switch-knob);clip-path:none;transition:transform .15s}
input[type=checkbox].tl-switch:checked{background:var(--tl-switch-track-on)}
input[type=checkbox].tl-switch:checked::before{transform:translateX(18px);background:var(--tl-switch-knob-on)}
input[type=range]{appearance:none;background:transparent;height:22px;margin:4px 0}
input[type=range]::-webkit-slider-runnable-track{height:6px;border-radius:3px;background:linear-gradient(to right,var(--tl-slider-fill) var(--tl-fill,50%),transparent var(--tl-fill,50%)),var(--tl-slider-track)}
input[type=range]::-webkit-slider-thumb{appearance:none;width:16px;height:16px;margin-top:-5px;border-radius:50%;background:var(--tl-slider-thumb);border:1px solid var(--tl-slider-thumb-border,transparent);box-shadow:var(--tl-slider-thumb-shadow,none)}
progress{appearance:none;height:8px;border:1px solid var(--tl-progress-border,transparent);border-radius:var(--tl-progress-radius);overflow:hidden;background:var(--tl-progress-track)}
progress::-webkit-progress-bar{background:var(--tl-progress-track)}
progress::-webkit-progress-value{background:var(--tl-progress-fill);border-radius:var(--tl-progress-radius)}
::-webkit-scrollbar{width:var(--tl-scroll-size);height:var(--tl-scroll-size)}
::-webkit-scrollbar-track{background:var(--tl-scroll-track,transparent)}
::-webkit-scrollbar-thumb{background:var(--tl-scroll-thumb);border-radius:99px;border:2px solid transparent;background-clip:padding-box}
::-webkit-scrollbar-thumb:hover{background:var(--tl-scroll-thumb-hover);background-clip:padding-box}
::-webkit-scrollbar-corner{background:transparent}
.tl-tabs{display:flex;gap:4px;margin-bottom:10px;border-bottom:1px solid var(--tl-separator)}
button.tl-tab{background:var(--tl-tab-bg,transparent);color:var(--tl-tab-fg,var(--tl-text-dim));border:0;border-radius:var(--tl-tab-radius);box-shadow:none;border-bottom:2px solid transparent;margin:0}
button.tl-tab.tl-selected{background:var(--tl-tab-selected,transparent);color:var(--tl-tab-selected-fg,var(--tl-text));border-bottom-color:var(--tl-tab-indicator,var(--tl-accent))}
ul.tl-list{list-style:none;margin:0 0 10px;padding:4px;border:1px solid var(--tl-list-border,var(--tl-separator));border-radius:var(--tl-item-radius)}
ul.tl-list>li{padding:6px 10px;border-radius:var(--tl-item-radius);cursor:default}
ul.tl-list>li:hover{background:var(--tl-item-hover)}
ul.tl-list>li.tl-selected{background:var(--tl-item-selected);color:var(--tl-item-selected-fg,var(--tl-text));box-shadow:inset 3px 0 0 var(--tl-item-selected-edge,var(--tl-accent))}
table.tl-grid{width:100%;border-collapse:collapse;background:var(--tl-grid-bg,transparent)}
table.tl-grid th{background:var(--tl-grid-header);color:var(--tl-grid-header-fg,var(--tl-text));text-align:left;font-weight:600;padding:7px 10px;border-bottom:1px solid var(--tl-grid-header-border,var(--tl-grid-line))}
table.tl-grid td{padding:6px 10px;border-bottom:1px solid var(--tl-grid-line)}
table.tl-grid tbody tr:nth-child(even){background:var(--tl-grid-alt,transparent)}
table.tl-grid tbody tr:hover{background:var(--tl-item-hover)}
.tl-lcd{display:inline-block;background:var(--tl-lcd-bg);color:var(--tl-lcd-fg);border:1px solid var(--tl-lcd-border,transparent);border-radius:var(--tl-lcd-radius);font-family:var(--tl-lcd-font,var(--tl-font-mono));font-size:22px;padding:6px 14px;letter-spacing:.08em}
.tl-badge{display:inline-block;padding:2px 9px;border-radius:var(--tl-chip-radius,99px);font-size:var(--tl-font-small);background:var(--tl-item-hover);color:var(--tl-text);border:1px solid var(--tl-separator)}
.tl-badge.tl-accent{background:var(--tl-accent);color:var(--tl-on-accent);border-color:transparent}
.tl-badge.tl-success{background:var(--tl-success);color:#fff;border-color:transparent}
.tl-badge.tl-danger{background:var(--tl-danger);color:#fff;border-color:transparent}
.tl-icon{font-family:'Segoe MDL2 Assets','Segoe Fluent Icons';font-style:normal;font-weight:normal;font-size:14px;line-height:1;display:inline-block}
button .tl-icon{margin-right:2px}
button.tl-flat{background:transparent;border-color:transparent;box-shadow:none;padding:6px 8px;color:var(--tl-text-dim)}
button.tl-flat:hover{background:var(--tl-item-hover);color:var(--tl-text);box-shadow:none}
.tl-dim.tl-bad,.tl-bad{color:var(--tl-danger)}.tl-good{color:var(--tl-success)}
/* ── program layout: side menu + pages (html.tl-app) ── */
html.tl-app,html.tl-app body{height:100%;overflow:hidden}
html.tl-see-through,html.tl-see-through body{background:var(--tl-host-bg,transparent) 0 0/100% 100% no-repeat !important}
html.tl-see-through #tl-backdrop,html.tl-see-through #tl-frame{display:none}
/* inside a program window the page ends at the browser area's edge: a card shadow reaching it is cut off
   in a straight line (dark square corners), so cards there cast none */
html.tl-app .tl-card{box-shadow:none}
html.tl-app body{padding:4px 8px 8px}
html.tl-app .tl-content{height:100%}
.tl-shell{display:grid;grid-template-columns:228px 1fr;gap:10px;height:100%}
.tl-nav{display:flex;flex-direction:column;margin:0;padding:16px 12px 12px}
.tl-nav-caption{font-size:10.5px;letter-spacing:.08em;color:var(--tl-accent);opacity:.8;margin:0 0 8px 14px;font-weight:600}
.tl-nav button{width:100%;justify-content:flex-start;gap:12px;margin:0 0 4px;background:transparent;border-color:transparent;box-shadow:none;padding:10px 14px;color:var(--tl-text-dim)}
.tl-nav button:hover{background:var(--tl-item-hover);box-shadow:none}
.tl-nav button.tl-selected{background:var(--tl-item-selected);color:var(--tl-item-selected-fg,var(--tl-text));box-shadow:inset 3px 0 0 var(--tl-item-selected-edge,var(--tl-accent))}
.tl-nav button.tl-selected .tl-icon{color:var(--tl-accent)}
.tl-status{margin-top:auto;border:1px solid var(--tl-list-border,var(--tl-separator));background:var(--tl-grid-bg,transparent);border-radius:var(--tl-item-radius);padding:10px 12px;font-size:var(--tl-font-small)}
.tl-status small{display:block;margin:5px 0 0 17px}
.tl-led{width:9px;height:9px;border-radius:50%;display:inline-block;margin-right:8px;vertical-align:middle;background:var(--tl-success)}
.tl-led.tl-busy{background:var(--tl-accent);box-shadow:0 0 10px var(--tl-accent)}
.tl-page{display:none;flex-direction:column;overflow:auto;height:100%;padding:0 4px 4px 0}
.tl-page.tl-selected{display:flex}
.tl-page>h1{margin:0}
.tl-page>.tl-dim{margin:2px 0 10px 1px;font-size:var(--tl-font-small)}
.tl-toolbar{display:flex;flex-wrap:wrap;gap:8px;align-items:center;margin:0 0 10px}
.tl-form{display:grid;grid-template-columns:150px 1fr auto auto;gap:10px;align-items:center}
.tl-form>label{display:flex;align-items:center;gap:10px;margin:0;color:var(--tl-text);font-size:var(--tl-font-size)}
.tl-form>label .tl-icon{color:var(--tl-accent)}
.tl-form>input,.tl-form>select{width:100%;margin:0}
.tl-form>.tl-wide{grid-column:2/-1}
.tl-busybar{flex:1;min-width:120px;height:4px;border-radius:2px;background:var(--tl-progress-track);overflow:hidden;position:relative;display:none}
.tl-busybar::after{content:'';position:absolute;left:-40%;width:40%;top:0;bottom:0;background:var(--tl-accent);animation:tl-run 1.2s linear infinite}
.tl-busy .tl-busybar{display:block}
@keyframes tl-run{to{left:100%}}
.tl-tiles{display:grid;grid-template-columns:repeat(auto-fit,minmax(200px,1fr));gap:12px;margin:0 0 12px}
.tl-tiles>.tl-card{margin:0;padding:14px 16px}
.tl-tile-caption{display:flex;gap:8px;align-items:center;color:var(--tl-text-dim);font-size:var(--tl-font-small)}
.tl-tile-caption .tl-icon{font-size:12px;color:var(--tl-accent)}
.tl-tile-value{font-size:26px;color:var(--tl-accent);margin:8px 0 2px;font-weight:300}
.tl-tile-value.tl-bad{color:var(--tl-danger)}.tl-tile-value.tl-warn{color:var(--tl-warning)}
.tl-fill{flex:1;display:flex;flex-direction:column;min-height:200px;margin:0}
.tl-fill>.tl-scroll{flex:1;overflow:auto;min-height:0}
.tl-card-header{display:flex;align-items:center;gap:4px}
.tl-card-header>h3{margin:0;flex:1}
.tl-log{flex:1;overflow:auto;border:1px solid var(--tl-list-border,var(--tl-separator));border-radius:var(--tl-item-radius);padding:8px 12px;margin-top:10px;background:var(--tl-grid-bg,transparent);min-height:0}
.tl-log>div{display:flex;gap:10px;font-size:12.5px;line-height:1.7;white-space:nowrap}
.tl-log .tl-time{font-family:var(--tl-font-mono);color:var(--tl-text-dim);font-size:11.5px}
.tl-log .tl-icon{font-size:11px;color:var(--tl-text-dim);width:12px}
.tl-log .tl-warn,.tl-log .tl-warn .tl-icon{color:var(--tl-warning)}.tl-log .tl-error,.tl-log .tl-error .tl-icon{color:var(--tl-danger)}
.tl-log span:last-child{overflow:hidden;text-overflow:ellipsis}
table.tl-grid tbody tr.tl-selected td{background:var(--tl-item-selected);color:var(--tl-item-selected-fg,var(--tl-text))}
.tl-empty{flex:1;display:flex;flex-direction:column;align-items:center;justify-content:center;text-align:center;gap:6px;padding:40px}
.tl-empty>.tl-icon{font-size:44px;color:var(--tl-accent);opacity:.75;text-shadow:0 0 18px var(--tl-accent)}
.tl-option{display:grid;grid-template-columns:auto 1fr;gap:4px 12px;margin:0 0 14px;align-items:start;color:var(--tl-text);font-size:var(--tl-font-size)}
.tl-option>small{grid-column:2;color:var(--tl-text-dim)}
.tl-rows>div{display:grid;grid-template-columns:24px minmax(160px,240px) 1fr;gap:12px;padding:8px 0;border-bottom:1px solid var(--tl-separator)}
.tl-rows>div:last-child{border:0}
.tl-rows .tl-icon{color:var(--tl-accent)}
";
        #endregion

        /// <summary>
        /// The backdrop draws itself onto a canvas pinned behind the page (position:fixed, z-index:-1).
        /// </summary>
        const string Script = @"window.TL=(function(){
var cv,cx,cfg=null,stars=[],timer=0,rs=0,t0=Date.now(),W=0,H=0,animate=false;
function rnd(s){return function(){s|=0;s=s+0x6D2B79F5|0;var t=Math.imul(s^s>>>15,1|s);t=t+Math.imul(t^t>>>7,61|t)^t;return((t^t>>>14)>>>0)/4294967296;};}
function size(){if(!cv)return;W=innerWidth;H=innerHeight;cv.width=W;cv.height=H;seed();draw();}
function seed(){stars=[];if(!cfg||!cfg.stars)return;var r=rnd(7),n=Math.floor(W*H/4200);for(var i=0;i<n;i++)stars.push({x:r()*W,y:r()*H,s:.35+r()*1.1,g:i%4,a:.25+r()*.75});}
function orb(o,t){var m=Math.max(W,H),x=o.x*W+Math.sin(t/9000+o.p)*m*.03,y=o.y*H+Math.cos(t/11000+o.p)*m*.03,r=o.r*m;var g=cx.createRadialGradient(x,y,0,x,y,r);g.addColorStop(0,o.c0);g.addColorStop(.5,o.c1);g.addColorStop(1,o.c2);cx.fillStyle=g;cx.beginPath();cx.arc(x,y,r,0,7);cx.fill();}
function polar(c){var px=W*.74,py=H*.70,reach=Math.hypot(Math.max(px,W-px),Math.max(py,H-py)),u=Math.max(60,Math.min(W,H)*.13);cx.strokeStyle=c;cx.lineWidth=.8;for(var i=1;u*i<reach;i++){cx.beginPath();cx.arc(px,py,u*i,0,7);cx.stroke();}for(var a=0;a<360;a+=15){var rad=a*Math.PI/180;cx.beginPath();cx.moveTo(px,py);cx.lineTo(px+Math.cos(rad)*reach,py+Math.sin(rad)*reach);cx.stroke();}}
function grid(c){cx.strokeStyle=c;cx.lineWidth=1;for(var x=0;x<W;x+=40){cx.beginPath();cx.moveTo(x+.5,0);cx.lineTo(x+.5,H);cx.stroke();}for(var y=0;y<H;y+=40){cx.beginPath();cx.moveTo(0,y+.5);cx.lineTo(W,y+.5);cx.stroke();}}
function draw(){if(!cx)return;var t=animate?Date.now()-t0:0;cx.clearRect(0,0,W,H);if(!cfg)return;
(cfg.orbs||[]).forEach(function(o){orb(o,t);});
if(cfg.polar)polar(cfg.polar);if(cfg.grid)grid(cfg.grid);
(cfg.patterns||[]).forEach(function(p){var im=p.img;if(!im||!im.complete||!im.naturalWidth)return;var pt=cx.createPattern(im,'repeat');if(pt.setTransform)pt.setTransform(new DOMMatrix().scale(p.w/im.naturalWidth,p.h/im.naturalHeight));cx.fillStyle=pt;cx.fillRect(0,0,W,H);});
if(cfg.stars){stars.forEach(function(s){var k=s.g<3&&animate?.575+.425*Math.sin(t/(900+s.g*450)+s.g*2):1;cx.globalAlpha=s.a*k;cx.fillStyle=s.g==1?cfg.stars:'#fff';cx.beginPath();cx.arc(s.x,s.y,s.s,0,7);cx.fill();});cx.globalAlpha=1;}
if(cfg.vignette){var v=cfg.vignette,g=cx.createRadialGradient(W/2,H/2,Math.min(W,H)*.35,W/2,H/2,Math.hypot(W,H)*.6);g.addColorStop(0,v[0]);g.addColorStop(.6,v[1]);g.addColorStop(1,v[2]);cx.fillStyle=g;cx.fillRect(0,0,W,H);}
if(cfg.scan){cx.fillStyle=cfg.scan;for(var y=0;y<H;y+=3)cx.fillRect(0,y,W,1);}}
// the backdrop is still: drawn once on load, on resize and on theme change (no drifting, no twinkling)
function loop(){clearTimeout(timer);}
function ranges(){Array.prototype.forEach.call(document.querySelectorAll('input[type=range]'),function(r){function u(){var mn=+r.min||0,mx=r.max===''?100:+r.max;r.style.setProperty('--tl-fill',((r.value-mn)/(mx-mn)*100)+'%');}r.addEventListener('input',u);u();});}
return{init:function(){cv=document.getElementById('tl-backdrop');if(cv){cx=cv.getContext('2d');addEventListener('resize',function(){clearTimeout(rs);rs=setTimeout(size,120);});document.addEventListener('visibilitychange',loop);size();}ranges();loop();},
decor:function(c){cfg=c;(c&&c.patterns||[]).forEach(function(p){p.img=new Image();p.img.onload=draw;p.img.src=p.src;});seed();draw();loop();}};})();";

        #region the theme as one single-file html page (for export and inline use)
        /// <summary>
        /// The theme's file: one flat file, everything inline.
        /// </summary>
        public static string Css(Theme theme)
        {
            // The same two parts that Document puts in its two style elements, in the same order,
            // joined into one file under a comment that names the theme.
            return "/* Тема «" + theme.Name + "» — ThemeLibrary */\n" +
                   Variables(theme) + "\n" + Controls;
        }

        /// <summary>
        /// The script that colours a page already open: replaces the theme's variables and redraws the background.
        /// </summary>
        public static string UpdateScript(Theme theme)
        {
            // On a themed page, the returned script replaces the tl-vars text, which the browser
            // applies at once. It then hands a new recipe to TL.decor, which stores it, loads any
            // pattern images, reseeds the stars and redraws. JsString keeps the CSS text from
            // closing a script element that wraps this code.
            return "(function(){if(!document.documentElement.hasAttribute('data-tl-theme'))return;" +
                   "var v=document.getElementById('tl-vars');if(v)v.textContent=" + JsString(Variables(theme)) + ";" +
                   "if(window.TL)TL.decor(" + DecorJson(theme) + ");})();";
        }

        /// <summary>
        /// A folder with the theme: css, js and a sample page. The sample page loads the other two itself.
        /// </summary>
        public static string Export(Theme theme, string folder)
        {
            // CreateDirectory does nothing when the folder already exists; files in it with the
            // same names are overwritten below.
            Directory.CreateDirectory(folder);
            // UTF8Encoding(false) writes the file without a byte-order mark.
            File.WriteAllText(Path.Combine(folder, "theme.css"), Css(theme), new UTF8Encoding(false));
            // draw clears the canvas and paints the layers in a fixed order: orbs, polar grid,
            // square grid, patterns, stars, vignette, then scanlines, each over the last. Any
            // layer missing from the recipe is skipped. The decor call in this file runs as it
            // loads, before the page's own TL.init.
            File.WriteAllText(Path.Combine(folder, "theme.js"), Script + "\nTL.decor(" + DecorJson(theme) + ");\n", new UTF8Encoding(false));
            var b = new StringBuilder();
            // The exported page links the stylesheet instead of inlining it, so it has no tl-vars
            // element; UpdateScript's script finds none and changes only the backdrop there.
            b.Append("<!doctype html>\n<html lang=\"ru\" data-tl-theme>\n<head>\n<meta charset=\"utf-8\">\n");
            b.Append("<title>").Append(Html(theme.Name)).Append("</title>\n");
            b.Append("<link rel=\"stylesheet\" href=\"theme.css\">\n</head>\n<body>\n");
            // The canvas and the frame div come before main and carry the ids that the stylesheet
            // and script look for.
            b.Append("<canvas id=\"tl-backdrop\"></canvas>\n<div id=\"tl-frame\"></div>\n<main class=\"tl-content\">\n");
            // theme.js must load before the inline call, because TL is defined there. init
            // debounces resizes: it redraws 120 ms after the last one, reseeding the stars for the
            // new size. It also gives each range input a --tl-fill equal to its value's percent of
            // min..max (min 0, max 100, value 64 gives 64%), which the track gradient fills up to.
            b.Append(DemoBody(theme)).Append("\n</main>\n<script src=\"theme.js\"></script>\n<script>TL.init();</script>\n</body>\n</html>\n");
            // The full path of the sample page is returned, so the caller can open it.
            string path = Path.Combine(folder, "index.html");
            File.WriteAllText(path, b.ToString(), new UTF8Encoding(false));
            return path;
        }

        /// <summary>
        /// A sample page (background, header, controls) as one inline page.
        /// </summary>
        public static string Demo(Theme theme)
        {
            // The theme name becomes the title; Document escapes it.
            return Page(theme, DemoBody(theme), theme.Name);
        }

        /// <summary>
        /// One sample of each styled control: cards in an auto-fit column grid, every button
        /// variant, badges, fields, toggles, a range, a progress bar, tabs, a list, an LCD readout
        /// and a table. The text is Russian, matching lang="ru".
        /// </summary>
        static string DemoBody(Theme theme)
        {
            // The "send" button calls chrome.webview.postMessage only when that host object
            // exists. The closing script writes whatever the host sends back into #tl-reply, as
            // text for a string and as JSON otherwise. In a plain browser both do nothing.
            return
                "<h1>" + Html(theme.Name) + "</h1>\n" +
                "<p class=\"tl-dim\">Веб-интерфейс в теме ThemeLibrary: те же цвета, шрифты, фон и рамка, что и в окнах WPF.</p>\n" +
                "<div class=\"tl-columns\">\n" +
                "<section class=\"tl-card\"><h3>Кнопки</h3>\n" +
                "<p><button>Обычная</button> <button class=\"tl-accent\">Главная</button> <button class=\"tl-success\">Готово</button> <button class=\"tl-danger\">Удалить</button> <button disabled>Недоступна</button></p>\n" +
                "<p><button class=\"tl-accent\" onclick=\"window.chrome&&chrome.webview&&chrome.webview.postMessage({kind:'hello',text:'Привет из страницы'})\">Послать программе</button> <span id=\"tl-reply\" class=\"tl-dim\"></span></p>\n" +
                "<p><span class=\"tl-badge\">Метка</span> <span class=\"tl-badge tl-accent\">Новое</span> <span class=\"tl-badge tl-success\">Сделано</span> <span class=\"tl-badge tl-danger\">Ошибка</span></p></section>\n" +
                "<section class=\"tl-card\"><h3>Поля</h3>\n" +
                "<label>Имя<input type=\"text\" value=\"Гермес Трисмегист\"></label>\n" +
                "<label>Поиск<input type=\"search\" placeholder=\"Что найти…\"></label>\n" +
                "<label>Выбор<select><option>Первый</option><option selected>Второй</option><option>Третий</option></select></label>\n" +
                "<label>Заметка<textarea rows=\"3\">Текст в несколько строк.</textarea></label></section>\n" +
                "<section class=\"tl-card\"><h3>Переключатели</h3>\n" +
                "<p><label class=\"tl-inline\"><input type=\"checkbox\" checked> Флажок</label> <label class=\"tl-inline\"><input type=\"checkbox\"> Второй</label></p>\n" +
                "<p><label class=\"tl-inline\"><input type=\"radio\" name=\"r\" checked> Один</label> <label class=\"tl-inline\"><input type=\"radio\" name=\"r\"> Другой</label></p>\n" +
                "<p><label class=\"tl-inline\"><input type=\"checkbox\" class=\"tl-switch\" checked> Включено</label></p>\n" +
                "<label>Громкость<input type=\"range\" min=\"0\" max=\"100\" value=\"64\"></label>\n" +
                "<label>Загрузка<progress max=\"100\" value=\"42\"></progress></label></section>\n" +
                "<section class=\"tl-card\"><h3>Списки и вкладки</h3>\n" +
                "<div class=\"tl-tabs\"><button class=\"tl-tab tl-selected\">Общее</button><button class=\"tl-tab\">Вид</button><button class=\"tl-tab\">Звук</button></div>\n" +
                "<ul class=\"tl-list\"><li>Первая строка</li><li class=\"tl-selected\">Выбранная строка</li><li>Третья строка</li></ul>\n" +
                "<div class=\"tl-lcd\">12:34:56</div></section>\n" +
                "</div>\n" +
                "<section class=\"tl-card\"><h3>Таблица</h3>\n" +
                "<table class=\"tl-grid\"><thead><tr><th>Знак</th><th>Стихия</th><th>Планета</th></tr></thead><tbody>\n" +
                "<tr><td>Овен</td><td>Огонь</td><td>Марс</td></tr><tr><td>Телец</td><td>Земля</td><td>Венера</td></tr>" +
                "<tr><td>Близнецы</td><td>Воздух</td><td>Меркурий</td></tr><tr><td>Рак</td><td>Вода</td><td>Луна</td></tr>\n" +
                "</tbody></table></section>\n" +
                "<script>window.chrome&&chrome.webview&&chrome.webview.addEventListener('message',function(e){var r=document.getElementById('tl-reply');if(r)r.textContent=typeof e.data==='string'?e.data:JSON.stringify(e.data);});</script>";
        }
        #endregion

        /// <summary>
        /// The theme's values, not which WPF type each one is. Colour and gradient brushes become colours and gradients
        /// of CSS; thicknesses become margins.
        /// </summary>
        static string Variables(Theme theme)
        {
            // Every value below comes from the resource dictionary that ThemeBuilder.Build makes
            // for the theme, read by its Theme.* keys.
            ResourceDictionary d = ThemeBuilder.Build(theme);
            // A list rather than a dictionary, so the properties come out in the order they are
            // added.
            var v = new List<KeyValuePair<string, string>>();
            Action<string, string> add = delegate(string name, string value)
            {
                // A null value means the key was absent or held a type the converter does not
                // handle. Skipping it leaves the property undefined, so the stylesheet's var()
                // fallback applies, such as 28px for the h1 size.
                if (value != null) v.Add(new KeyValuePair<string, string>(name, value));
            };
            // A missing key gives null instead of throwing, so every converter below receives null
            // and returns null.
            Func<string, object> get = key => d.Contains(key) ? d[key] : null;
            // The window background alone falls back to a theme colour. Rgba never returns null,
            // so --tl-window-bg is always written.
            add("window-bg", Background(get("Theme.Window.Background")) ?? Rgba(theme.Background1));
            add("text", Background(get("Theme.Text")));
            add("text-dim", Background(get("Theme.TextDim")));
            add("on-accent", Background(get("Theme.TextOnAccent")));
            // The accent and state colours are taken directly from the theme's colour properties;
            // most other values go through the dictionary's brushes.
            add("accent", Rgba(theme.Accent));
            add("accent2", Rgba(theme.Accent2));
            add("accent-grad", Background(get("Theme.AccentGradient")));
            add("success", Rgba(theme.Success));
            add("warning", Rgba(theme.Warning));
            add("danger", Rgba(theme.Danger));
            add("selection", Rgba(theme.Selection));
            add("label", Background(get("Theme.Label.Foreground")));
            add("separator", Background(get("Theme.Separator")));
            // The body font tries Theme.Font.Body first and Theme.Font next.
            add("font", FontList(get("Theme.Font.Body") ?? get("Theme.Font")));
            add("font-heading", FontList(get("Theme.Font.Heading")));
            add("font-mono", FontList(get("Theme.Font.Mono")));
            add("font-size", Px(get("Theme.FontSize")));
            add("font-small", Px(get("Theme.FontSize.Small")));
            // Number turns a pixel line height into a multiplier of the font size; see Number for
            // the rule.
            add("line-height", Number(get("Theme.Body.LineHeight"), get("Theme.FontSize")));

            // The three levels read the same six keys, and the lowercased level gives the prefix:
            // H1 makes --tl-h1-font, --tl-h1-size and so on, and Title makes --tl-title-*. Size
            // and weight accept two key spellings, and the shorter one is tried first.
            foreach (string level in new string[] { "H1", "H2", "Title" })
            {
                string css = level.ToLowerInvariant();
                add(css + "-font", FontList(get("Theme." + level + ".Font")));
                add(css + "-size", Px(get("Theme." + level + ".Size") ?? get("Theme." + level + ".FontSize")));
                add(css + "-weight", Weight(get("Theme." + level + ".Weight") ?? get("Theme." + level + ".FontWeight")));
                add(css + "-color", Background(get("Theme." + level + ".Foreground")));
                // The same Capitals flag feeds both case and spacing: true gives uppercase with
                // .12em spacing; false gives none and writes no spacing.
                add(css + "-case", Caps(get("Theme." + level + ".Capitals")));
                add(css + "-spacing", Spacing(get("Theme." + level + ".Capitals")));
            }

            add("card-bg", Background(get("Theme.Card.Background")));
            add("card-border", Background(get("Theme.Card.Border")));
            // In the stylesheet this width becomes the padding of the card's masked ::after ring,
            // so it sets the visible edge thickness.
            add("card-border-w", Thick(get("Theme.Card.BorderThickness")));
            add("card-radius", Radius(get("Theme.Card.CornerRadius")));
            add("card-pad", Thick(get("Theme.Card.Padding")));
            add("card-shadow", Shadow(get("Theme.Card.Shadow")));
            // Gloss goes through Layer because the stylesheet paints it as the background of the
            // card's ::before overlay, with none as the fallback.
            add("card-gloss", Layer(get("Theme.Card.Gloss")));
            add("card-title-font", FontList(get("Theme.Card.TitleFont")));
            add("card-title-size", Px(get("Theme.Card.TitleFontSize")));
            add("card-title-weight", Weight(get("Theme.Card.TitleFontWeight")));
            add("card-title-color", Background(get("Theme.Card.TitleForeground")));
            add("card-title-case", Caps(get("Theme.Card.TitleCapitals")));
            add("card-title-spacing", Spacing(get("Theme.Card.TitleCapitals")));

            add("btn-bg", Background(get("Theme.Button.Background")));
            add("btn-border", Background(get("Theme.Button.Border")));
            add("btn-border-hover", Background(get("Theme.Button.BorderHover")));
            add("btn-border-w", Thick(get("Theme.Button.BorderThickness")));
            add("btn-radius", Radius(get("Theme.Button.CornerRadius")));
            add("btn-fg", Background(get("Theme.Button.Foreground")));
            add("btn-font", FontList(get("Theme.Button.FontFamily")));
            add("btn-size", Px(get("Theme.Button.FontSize")));
            add("btn-weight", Weight(get("Theme.Button.FontWeight")));
            add("btn-pad", Thick(get("Theme.Button.Padding")));
            // The stylesheet stacks the button background as hover overlay, then gloss, then base
            // colour. The upper layers must be images, which Layer produces.
            add("btn-gloss", Layer(get("Theme.Button.Gloss")));
            add("btn-hover", Layer(get("Theme.Button.HoverOverlay")));
            add("btn-pressed", Layer(get("Theme.Button.PressedOverlay")));
            add("btn-hover-shadow", Shadow(get("Theme.Button.HoverEffect")));
            add("abtn-bg", Background(get("Theme.AccentButton.Background")));
            add("abtn-border", Background(get("Theme.AccentButton.Border")));
            add("abtn-fg", Background(get("Theme.AccentButton.Foreground")));
            add("abtn-shadow", Shadow(get("Theme.AccentButton.Effect")));
            add("abtn-hover-shadow", Shadow(get("Theme.AccentButton.HoverEffect")));
            add("sbtn-bg", Background(get("Theme.SuccessButton.Background")));
            add("sbtn-border", Background(get("Theme.SuccessButton.Border")));
            add("sbtn-fg", Background(get("Theme.SuccessButton.Foreground")));
            add("dbtn-bg", Background(get("Theme.DangerButton.Background")));
            add("dbtn-border", Background(get("Theme.DangerButton.Border")));
            add("dbtn-fg", Background(get("Theme.DangerButton.Foreground")));

            add("field-bg", Background(get("Theme.Field.Background")));
            add("field-border", Background(get("Theme.Field.Border")));
            add("field-border-focus", Background(get("Theme.Field.BorderFocus")));
            add("field-border-w", Thick(get("Theme.Field.BorderThickness")));
            add("field-radius", Radius(get("Theme.Field.CornerRadius")));
            add("field-fg", Background(get("Theme.Field.Foreground")));
            add("field-font", FontList(get("Theme.Field.FontFamily")));
            add("field-size", Px(get("Theme.Field.FontSize")));
            add("field-pad", Thick(get("Theme.Field.Padding")));
            add("field-selection", Background(get("Theme.Field.Selection")));
            add("field-focus-shadow", Shadow(get("Theme.Field.FocusEffect")));

            add("check-bg", Background(get("Theme.Check.Background")));
            add("check-border", Background(get("Theme.Check.Border")));
            add("check-on", Background(get("Theme.Check.CheckedBackground")));
            add("check-mark", Background(get("Theme.Check.Mark")));
            add("check-radius", Radius(get("Theme.Check.CornerRadius")));
            add("radio-dot", Background(get("Theme.Radio.Dot")));
            add("switch-track", Background(get("Theme.Switch.Track")));
            add("switch-track-on", Background(get("Theme.Switch.TrackOn")));
            add("switch-track-border", Background(get("Theme.Switch.TrackBorder")));
            add("switch-knob", Background(get("Theme.Switch.Knob")));
            add("switch-knob-on", Background(get("Theme.Switch.KnobOn")));

            add("slider-track", Background(get("Theme.Slider.Track")));
            // The slider fill sits inside a linear-gradient on the track, so it needs a single
            // colour. When Slider.Fill is missing or is not a solid or gradient brush, the accent
            // is used instead.
            add("slider-fill", FirstColor(get("Theme.Slider.Fill")) ?? Rgba(theme.Accent));
            add("slider-thumb", Background(get("Theme.Slider.Thumb")));
            add("slider-thumb-border", Background(get("Theme.Slider.ThumbBorder")));
            add("slider-thumb-shadow", Shadow(get("Theme.Slider.ThumbEffect")));
            add("progress-track", Background(get("Theme.Progress.Track")));
            add("progress-fill", Background(get("Theme.Progress.Fill")));
            add("progress-border", Background(get("Theme.Progress.Border")));
            add("progress-radius", Radius(get("Theme.Progress.CornerRadius")));

            add("scroll-size", Px(get("Theme.Scroll.Size")));
            add("scroll-thumb", Background(get("Theme.Scroll.Thumb")));
            add("scroll-thumb-hover", Background(get("Theme.Scroll.ThumbHover")));
            add("scroll-track", Background(get("Theme.Scroll.Track")));

            add("item-hover", Background(get("Theme.Item.Hover")));
            add("item-selected", Background(get("Theme.Item.Selected")));
            add("item-selected-border", Background(get("Theme.Item.SelectedBorder")));
            // The selected item's edge is drawn as an inset box-shadow, which takes one colour, so
            // the first colour of the same brush is used.
            add("item-selected-edge", FirstColor(get("Theme.Item.SelectedBorder")));
            add("item-selected-fg", Background(get("Theme.Item.SelectedForeground")));
            add("item-radius", Radius(get("Theme.Item.CornerRadius")));
            add("list-border", Background(get("Theme.List.Border")));
            add("popup-bg", Background(get("Theme.Popup.Background")));
            // popup-solid colours select and option backgrounds. Forcing alpha to 255 keeps the
            // dropdown list from being see-through, and the theme's Popup colour is the fallback.
            add("popup-solid", FirstColor(get("Theme.Popup.Background"), opaque: true) ?? Rgba(theme.Popup));
            add("popup-border", Background(get("Theme.Popup.Border")));
            add("popup-radius", Radius(get("Theme.Popup.CornerRadius")));

            add("tab-bg", Background(get("Theme.Tab.Background")));
            add("tab-fg", Background(get("Theme.Tab.Foreground")));
            add("tab-selected", Background(get("Theme.Tab.Selected")));
            add("tab-selected-fg", Background(get("Theme.Tab.SelectedForeground")));
            add("tab-indicator", Background(get("Theme.Tab.Indicator")));
            add("tab-radius", Radius(get("Theme.Tab.CornerRadius")));

            add("grid-bg", Background(get("Theme.Grid.Background")));
            add("grid-header", Background(get("Theme.Grid.Header")));
            add("grid-header-fg", Background(get("Theme.Grid.HeaderForeground")));
            add("grid-header-border", Background(get("Theme.Grid.HeaderBorder")));
            add("grid-line", Background(get("Theme.Grid.Line")));
            add("grid-alt", Background(get("Theme.Grid.AltRow")));

            add("lcd-bg", Background(get("Theme.Lcd.Background")));
            add("lcd-fg", Background(get("Theme.Lcd.Foreground")));
            add("lcd-border", Background(get("Theme.Lcd.Border")));
            add("lcd-radius", Radius(get("Theme.Lcd.CornerRadius")));
            add("lcd-font", FontList(get("Theme.Lcd.FontFamily")));
            add("chip-radius", Radius(get("Theme.Chip.CornerRadius")));

            // A PNG data URI of the rendered frame, or null for a frameless theme.
            string frame = FramePicture(theme);
            // Framed themes pad the content by the window's extended content margin. When the
            // dictionary has no Thickness there, 24 on every side is used, which Thick writes as
            // 24px 24px 24px 24px.
            Thickness m = get("Theme.Window.ExtendedContentMargin") is Thickness ? (Thickness)get("Theme.Window.ExtendedContentMargin") : new Thickness(24);
            // Frameless themes get a fixed padding here, and frame-width 0 below, so #tl-frame
            // draws nothing.
            add("content-pad", theme.Frame == FrameKind.None ? "24px 28px" : Thick(m));
            add("frame-image", frame == null ? "none" : "url(" + frame + ")");
            // The frame picture is rendered at twice its logical size, so the slice in image
            // pixels is double the band width: 34 becomes 68 and 48 becomes 96, while the band on
            // screen stays 34px or 48px wide.
            add("frame-slice", Num(FrameSlice(theme) * 2));
            add("frame-width", theme.Frame == FrameKind.None ? "0" : Num(FrameSlice(theme)) + "px");

            // Each entry is written as --tl-name:value; inside one :root rule. For example,
            // ("font-size", "13px") becomes --tl-font-size:13px;.
            var sb = new StringBuilder(":root{");
            foreach (var kv in v) sb.Append("--tl-").Append(kv.Key).Append(':').Append(kv.Value).Append(';');
            // the :root colour scheme is what makes what the page draws itself — the scrollbars and the form controls
            // Chromium draws itself — follow the theme.
            sb.Append("color-scheme:").Append(theme.IsDark ? "dark" : "light").Append(";}");
            return sb.ToString();
        }

        /// <summary>
        /// The decor recipe: the script paints these layers itself, onto a canvas (see the <see cref="Script" /> note).
        /// </summary>
        static string DecorJson(Theme t)
        {
            // Colours go through Rgba, whose output contains only letters, digits, commas, points
            // and parentheses, so each one can be placed between JSON quotes as it is.
            var s = new StringBuilder("{");
            s.Append("\"animated\":").Append(t.Animated ? "true" : "false");

            // Decor kinds are bit flags. Each one tested here adds its own key, and when a key is
            // absent the script skips that layer.
            if ((t.Decor & DecorKind.Orbs) != 0)
            {
                s.Append(",\"orbs\":[");
                // x and y are fractions of the window, r is a fraction of its larger side, and the
                // last value is a phase. At 1920×1080 the first orb is centred at (230.4, 129.6)
                // with radius 0.30×1920 = 576. The script shifts the centre by up to 3% of the
                // larger side using sin and cos of elapsed time plus the phase; elapsed time is 0
                // when not animating.
                s.Append(Orb(t.Orb1, 0.50, 0.12, 0.12, 0.30, 0)).Append(',');
                s.Append(Orb(t.Orb2, 0.50, 0.95, 0.85, 0.36, 2)).Append(',');
                s.Append(Orb(t.Orb3, 0.35, 0.56, 0.08, 0.22, 4)).Append(']');
            }
            // The script places floor(W×H/4200) stars from a generator seeded with 7, so the same
            // window size gives the same sky: 1920×1080 gives 493. Stars whose index mod 4 is 1
            // take this colour, the rest are white, and each has its own alpha between .25 and 1.
            if ((t.Decor & DecorKind.Stars) != 0) s.Append(",\"stars\":\"" + Rgba(t.Accent) + "\"");
            // The script centres the polar grid at 74% across and 70% down. It spaces rings by
            // max(60, 13% of the smaller side) out to the farthest corner and adds a spoke every
            // 15°. At 1920×1080 the centre is (1420.8, 756), the reach is about 1609 and the
            // spacing 140.4, giving 11 rings and 24 spokes.
            if ((t.Decor & DecorKind.PolarGrid) != 0) s.Append(",\"polar\":\"" + Rgba(ColorMath.WithAlpha(t.Accent2, 34)) + "\"");
            // The script draws lines every 40 px at x+0.5 and y+0.5, so each 1 px line covers one
            // pixel column instead of blurring across two.
            if ((t.Decor & DecorKind.Grid) != 0) s.Append(",\"grid\":\"" + Rgba(ColorMath.WithAlpha(t.Accent, 20)) + "\"");

            var patterns = new List<string>();
            foreach (DecorKind kind in Textures.PatternKinds)
            {
                if ((t.Decor & kind) == 0) continue;
                Size size;
                BitmapSource pattern = Textures.Pattern(kind, Textures.PatternInk(t, kind), out size);
                if (pattern != null)
                    patterns.Add(string.Format(Inv, "{{\"src\":\"data:image/png;base64,{0}\",\"w\":{1},\"h\":{2}}}", Convert.ToBase64String(Png(pattern)), size.Width, size.Height));
            }
            if (patterns.Count > 0) s.Append(",\"patterns\":[").Append(string.Join(",", patterns)).Append(']');
            // Scanlines are a 1 px row of this black every 3 px down the canvas; alpha 22/255 is
            // written as 0.09.
            if ((t.Decor & DecorKind.Scanlines) != 0) s.Append(",\"scan\":\"" + Rgba(Color.FromArgb(22, 0, 0, 0)) + "\"");

            if ((t.Decor & DecorKind.Vignette) != 0)
            {
                // The script's radial gradient runs from 35% of the smaller side to 60% of the
                // diagonal through three stops of this colour. Their alphas rise outward: 0, then
                // 64 and 144 on dark themes, or 46 and 112 on light ones. Light themes use a
                // lightened dim-text colour instead of a darkened background.
                Color darkest = t.IsDark ? ColorMath.Darken(t.Background1, 0.75) : ColorMath.Lighten(t.TextDim, 0.15);
                byte mid = (byte)(t.IsDark ? 64 : 46), edge = (byte)(t.IsDark ? 144 : 112);
                s.Append(",\"vignette\":[\"" + Rgba(ColorMath.WithAlpha(darkest, 0)) + "\",\"" + Rgba(ColorMath.WithAlpha(darkest, mid)) + "\",\"" + Rgba(ColorMath.WithAlpha(darkest, edge)) + "\"]");
            }
            return s.Append('}').ToString();
        }

        /// <summary>
        /// The three stops fade outward from the centre: the colour at its alpha times opacity,
        /// then 45% of that, then fully clear. With alpha 255 and opacity .5 the alphas are 127
        /// (the byte cast drops .5), then 57, then 0, written as 0.5, 0.22 and 0.
        /// </summary>
        static string Orb(Color c, double opacity, double x, double y, double r, double phase)
        {
            Color lit = ColorMath.WithAlpha(c, (byte)(c.A * opacity));
            return string.Format(Inv, "{{\"x\":{0},\"y\":{1},\"r\":{2},\"p\":{3},\"c0\":\"{4}\",\"c1\":\"{5}\",\"c2\":\"{6}\"}}",
                x, y, r, phase, Rgba(lit), Rgba(ColorMath.WithAlpha(lit, (byte)(lit.A * 0.45))), Rgba(ColorMath.WithAlpha(lit, 0)));
        }

        /// <summary>
        /// The width of the frame band: the egyptian and runic frames are wider than the others.
        /// </summary>
        static double FrameSlice(Theme t)
        {
            // Egyptian and Runic give 48 and every other kind gives 34, including None; callers
            // handle None themselves.
            return t.Frame == FrameKind.Egyptian || t.Frame == FrameKind.Runic ? 48 : 34;
        }

        /// <summary>
        /// The frame rendered as one picture: border-image keeps its corners sharp and repeats the long sides, so the
        /// ornament keeps its proportions at any window size.
        /// </summary>
        static readonly Dictionary<string, string> FrameCache = new Dictionary<string, string>();

        static string FramePicture(Theme theme)
        {
            if (theme.Frame == FrameKind.None) return null;
            // The key is the whole serialized theme, so any change to the theme, even one that
            // does not touch the frame, renders a new picture.
            string key = ThemeSerializer.ToText(theme);
            string cached;
            if (FrameCache.TryGetValue(key, out cached)) return cached;
            // The frame is rendered from a copy with no decor, so only the frame ends up in the
            // picture and the caller's theme is left unchanged; the page script paints the
            // backdrop layers.
            Theme flat = theme.Clone();
            flat.Decor = DecorKind.None;
            var chrome = new Backdrop { Theme = flat, Width = 480, Height = 480 };
            // An element outside any window has no layout until it is measured and arranged.
            // Without these calls it would have zero size and render nothing.
            chrome.Measure(new Size(480, 480));
            chrome.Arrange(new Rect(0, 0, 480, 480));
            // two device pixels per logical one
            var big = new RenderTargetBitmap(960, 960, 192, 192, PixelFormats.Pbgra32);
            // 960 pixels at 192 dpi is 960/(192/96) = 480 logical units, so the 480×480 element
            // fills the bitmap at double density.
            big.Render(chrome);
            cached = "data:image/png;base64," + Convert.ToBase64String(Png(big));
            // The cache is emptied all at once when it holds more than 32 entries, so it never
            // holds more than 33 pictures.
            if (FrameCache.Count > 32) FrameCache.Clear();
            FrameCache[key] = cached;
            return cached;
        }
        #region mapping WPF colours to CSS
        /// <summary>
        /// A colour brush becomes a colour with its opacity; a gradient becomes a gradient of the same colours; an image
        /// brush becomes its own picture, repeated. Anything else gets nothing in CSS.
        /// </summary>
        static string Background(object value)
        {
            // A brush's Opacity multiplies its colour's alpha: alpha 255 at opacity .5 gives
            // rgba(r,g,b,0.5). A bare Color is accepted too, for keys that hold colours rather
            // than brushes.
            var solid = value as SolidColorBrush;
            if (solid != null) return Rgba(solid.Color, solid.Opacity);
            if (value is Color) return Rgba((Color)value);

            var linear = value as LinearGradientBrush;
            if (linear != null)
            {
                // the gradient line in 0..1, turned into a direction (0deg points up, clockwise)
                double dx = linear.EndPoint.X - linear.StartPoint.X, dy = linear.EndPoint.Y - linear.StartPoint.Y;
                // atan2(dx, -dy) measures the angle from straight up, turning clockwise, with
                // WPF's y growing downward. Top to bottom, (0,0) to (0,1), gives 180deg; left to
                // right, (0,.5) to (1,.5), gives 90deg.
                double angle = Math.Atan2(dx, -dy) * 180.0 / Math.PI;
                return "linear-gradient(" + Num(angle) + "deg," + Stops(linear.GradientStops, linear.Opacity) + ")";
            }
            var radial = value as RadialGradientBrush;
            if (radial != null)
                return "radial-gradient(ellipse " + Num(radial.RadiusX * 100) + "% " + Num(radial.RadiusY * 100) + "% at " +
                       Num(radial.Center.X * 100) + "% " + Num(radial.Center.Y * 100) + "%," + Stops(radial.GradientStops, radial.Opacity) + ")";

            var image = value as ImageBrush;
            // Any other brush type, and null, give null.
            if (image == null) return null;
            // the picture is repeated at its natural size, or at the viewport's size when that is absolute
            var source = image.ImageSource as BitmapSource;
            // An image source that is not a BitmapSource gives null, since only bitmaps are
            // encoded to PNG here.
            if (source == null) return null;
            double width = source.Width, height = source.Height;
            // With the viewport in absolute units and a positive width, the tile takes the
            // viewport's size (say 64×64). Otherwise it takes the bitmap's own size in
            // device-independent units.
            if (image.ViewportUnits == BrushMappingMode.Absolute && image.Viewport.Width > 0)
            {
                width = image.Viewport.Width;
                height = image.Viewport.Height;
            }
            // This is background shorthand: position 0 0, then /size, then repeat. A 64×64 tile
            // writes url(...) 0 0/64px 64px repeat.
            return "url(data:image/png;base64," + Convert.ToBase64String(Png(source)) + ") 0 0/" + Num(width) + "px " + Num(height) + "px repeat";
        }

        /// <summary>
        /// A brush that a control template paints as a layer of its own: a solid colour becomes a one-colour gradient so
        /// it can stack with other backgrounds; a picture is not used as a layer.
        /// </summary>
        static string Layer(object value)
        {
            var solid = value as SolidColorBrush;
            if (solid != null)
            {
                string c = Rgba(solid.Color, solid.Opacity);
                // CSS allows a plain colour only in the last background layer. A gradient with the
                // same colour at both ends counts as an image, so it can sit above others in a
                // list such as the button's overlay, gloss and base stack.
                return "linear-gradient(" + c + "," + c + ")";
            }
            string any = Background(value);
            // A picture carries position and size after its url and would not fit as one layer in
            // those stacks. It is dropped, so the var() falls back to none.
            return any != null && any.StartsWith("url(", StringComparison.Ordinal) ? null : any;
        }

        /// <summary>
        /// The first colour standing in one place: a solid brush, or the first stop of the gradient. Used where a control
        /// colours a single element and a radial fill would not read as one.
        /// </summary>
        static string FirstColor(object value, bool opaque = false)
        {
            Color? c = null;
            var solid = value as SolidColorBrush;
            if (solid != null) c = solid.Color;
            var gradient = value as GradientBrush;
            // This takes the first stop in collection order, not the lowest offset; Stops sorts
            // and this does not. A gradient with no stops, and any value that is neither kind of
            // brush, give null.
            if (gradient != null && gradient.GradientStops.Count > 0) c = gradient.GradientStops[0].Color;
            // opaque sets alpha to 255 and keeps R, G and B.
            return c != null ? Rgba(opaque ? ColorMath.WithAlpha(c.Value, 255) : c.Value) : null;
        }

        static string Stops(GradientStopCollection stops, double opacity)
        {
            // WPF places stops by offset whatever their order in the collection, while CSS reads
            // them in written order, hence the sort. Each alpha is multiplied by the brush
            // opacity, and a stop at offset .25 writes its colour followed by 25%.
            return string.Join(",", stops.OrderBy(s => s.Offset).Select(s => Rgba(s.Color, opacity) + " " + Num(s.Offset * 100) + "%"));
        }

        /// <summary>
        /// WPF's shadow is an offset by direction and depth; CSS's is an absolute offset.
        /// </summary>
        static string Shadow(object value)
        {
            var s = value as DropShadowEffect;
            if (s == null) return null;
            double angle = s.Direction * Math.PI / 180.0;
            // WPF's Direction runs counter-clockwise from the right with y up, so dy is negated
            // for CSS's downward y. With direction 315 and depth 5: dx = 5·cos 315° ≈ 3.54 and dy
            // = −5·sin 315° ≈ 3.54, down and to the right.
            double dx = Math.Cos(angle) * s.ShadowDepth, dy = -Math.Sin(angle) * s.ShadowDepth;
            // Opacity multiplies the shadow colour's alpha. Any effect other than a
            // DropShadowEffect has already returned null above.
            return Num(dx) + "px " + Num(dy) + "px " + Num(s.BlurRadius) + "px " + Rgba(s.Color, s.Opacity);
        }

        static string Thick(object value)
        {
            if (value is Thickness)
            {
                var t = (Thickness)value;
                // Thickness is stored as left, top, right, bottom, while CSS wants top, right,
                // bottom, left: Thickness(1,2,3,4) writes 2px 3px 4px 1px. A bare double becomes
                // one length for all sides.
                return Num(t.Top) + "px " + Num(t.Right) + "px " + Num(t.Bottom) + "px " + Num(t.Left) + "px";
            }
            return value is double ? Num((double)value) + "px" : null;
        }

        static string Radius(object value)
        {
            if (value is CornerRadius)
            {
                var r = (CornerRadius)value;
                // CornerRadius order already matches the CSS border-radius order, from top-left
                // clockwise.
                return Num(r.TopLeft) + "px " + Num(r.TopRight) + "px " + Num(r.BottomRight) + "px " + Num(r.BottomLeft) + "px";
            }
            return value is double ? Num((double)value) + "px" : null;
        }

        static string Px(object value)
        {
            // Only a double converts; an int, a string or null gives null, leaving the CSS
            // fallback in place.
            return value is double ? Num((double)value) + "px" : null;
        }

        /// <summary>
        /// WPF's LineHeight is in device-independent pixels; CSS line-height reads a bare number as a multiplier of the
        /// element's size.
        /// </summary>
        static string Number(object value, object fontSize)
        {
            if (!(value is double)) return null;
            double height = (double)value;
            double size = fontSize is double ? (double)fontSize : 0;
            // A value above 3 is taken as a pixel height and divided by the font size: 20 over 14
            // gives 1.43. A value of 3 or less, or any value when the font size is missing or
            // zero, is written unchanged.
            return size > 0 && height > 3 ? Num(height / size) : Num(height);
        }

        static string Weight(object value)
        {
            // ToOpenTypeWeight gives the 100 to 900 scale that CSS uses, so a bold weight writes
            // 700 and a normal one 400.
            return value is FontWeight ? ((FontWeight)value).ToOpenTypeWeight().ToString(Inv) : null;
        }

        /// <summary>
        /// The theme's capitals flag as a CSS text-transform: true is uppercase, false clears it explicitly.
        /// </summary>
        static string Caps(object value)
        {
            // A non-bool, such as the null from a missing key, gives null, so no property is
            // written.
            return value is bool ? ((bool)value ? "uppercase" : "none") : null;
        }

        /// <summary>
        /// Capitals get a little letter spacing.
        /// </summary>
        static string Spacing(object value)
        {
            return value is bool && (bool)value ? ".12em" : null;
        }

        static string FontList(object value)
        {
            // A FontFamily's Source is its comma-separated list of names; a plain string is read
            // the same way.
            string text = value is FontFamily ? ((FontFamily)value).Source : value as string;
            // Each name is trimmed, empty names are dropped, quote marks removed and the name
            // wrapped in double quotes, with sans-serif appended as a last resort: "A , B" writes
            // "A","B",sans-serif. Empty or whitespace text gives null.
            return string.IsNullOrWhiteSpace(text) ? null
                : string.Join(",", text.Split(',').Select(n => n.Trim()).Where(n => n.Length > 0)
                  .Select(n => "\"" + n.Replace("\"", "") + "\"")) + ",sans-serif";
        }

        static string Rgba(Color c, double opacity = 1.0)
        {
            // Alpha becomes 0..1 times opacity, rounded to three places and then by Num to two:
            // alpha 128 gives 0.50196, then 0.502, then 0.5.
            return "rgba(" + c.R + "," + c.G + "," + c.B + "," + Num(Math.Round(c.A / 255.0 * opacity, 3)) + ")";
        }

        static string Num(double v)
        {
            // Two decimal places in the invariant culture: 12.3456 writes 12.35, with a point
            // whatever the locale.
            return Math.Round(v, 2).ToString(Inv);
        }

        static byte[] Png(BitmapSource source)
        {
            // Encodes a bitmap as PNG bytes in memory, for the data: URIs. The bitmap is the
            // encoder's only frame.
            var enc = new PngBitmapEncoder();
            enc.Frames.Add(BitmapFrame.Create(source));
            using (var ms = new MemoryStream())
            {
                enc.Save(ms);
                return ms.ToArray();
            }
        }

        static string Html(string text)
        {
            // & is replaced first, so the entities added afterwards are not escaped a second time.
            // Null becomes an empty string.
            return (text ?? "").Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
        }

        /// <summary>
        /// A JS string literal: for <see cref="UpdateScript"/>, which rewrites the page's variables block.
        /// </summary>
        static string JsString(string text)
        {
            // Builds a double-quoted literal with quotes and backslashes escaped.
            var b = new StringBuilder("\"");
            foreach (char c in text ?? "")
            {
                switch (c)
                {
                    case '"': b.Append("\\\""); break;
                    case '\\': b.Append("\\\\"); break;
                    // \n is escaped and \r is dropped, so the literal stays on one line and a CRLF
                    // becomes a single escaped newline.
                    case '\n': b.Append("\\n"); break;
                    case '\r': break;
                    case '<': b.Append("\\u003c"); break;
                    default: b.Append(c); break;
                }
            }
            return b.Append('"').ToString();
        }
        #endregion
    }
}
