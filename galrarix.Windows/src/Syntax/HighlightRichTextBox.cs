using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Syntax
{
    /// <summary>
    /// The rich text box of the expression editor: it colours the tokens of the syntaxes switched
    /// on with the Supports* calls (XML tags and comments, separators, {%output} / {@filter}
    /// references, ##directive lines, [state values]) each time the text changes.
    /// </summary>
    public class HighlightRichTextBox : RichTextBox
    {
        private class Descriptor
        {
            public string token;
            public string closeToken;
            public Color color;
            public DescriptorType type;
            public DescriptorRecognition recognition;
        }

        private readonly List<Descriptor> _descriptors = new List<Descriptor>();
        private bool _painting;

        public bool CaseSensitive { get; set; }
        public bool FilterAutoComplete { get; set; }
        public int MaxUndoRedoSteps { get; set; } = 50;

        private void DescriptorAdd(string token, string closeToken, Color color, DescriptorType type, DescriptorRecognition recognition)
        {
            foreach (Descriptor d in _descriptors)
                if (d.token == token && d.closeToken == closeToken) return;
            _descriptors.Add(new Descriptor { token = token, closeToken = closeToken, color = color, type = type, recognition = recognition });
        }

        public void SupportsXML()
        {
            DescriptorAdd("<!--", "-->", Color.Green, DescriptorType.ToCloseToken, DescriptorRecognition.StartsWith);
            DescriptorAdd("<", ">", Color.Blue, DescriptorType.ToCloseToken, DescriptorRecognition.StartsWith);
        }

        public void SupportsBasicSeperators()
        {
            foreach (string s in new[] { "(", ")", ",", "+", "-", "*", "/", "=", "<", ">", "&" })
                DescriptorAdd(s, "", Color.Gray, DescriptorType.Word, DescriptorRecognition.Contains);
        }

        public void SupportsExpressions()
        {
            DescriptorAdd("{%", "}", Color.DarkCyan, DescriptorType.ToCloseToken, DescriptorRecognition.StartsWith);
            DescriptorAdd("{@", "}", Color.DarkMagenta, DescriptorType.ToCloseToken, DescriptorRecognition.StartsWith);
            DescriptorAdd("\"", "\"", Color.Brown, DescriptorType.ToCloseToken, DescriptorRecognition.StartsWith);
        }

        public void SupportsMetaDataMarkUpScript()
        {
            DescriptorAdd("##", "", Color.Purple, DescriptorType.ToEOL, DescriptorRecognition.StartsWith);
        }

        public void SupportsStateValues()
        {
            DescriptorAdd("[[", "]]", Color.DarkOrange, DescriptorType.ToCloseToken, DescriptorRecognition.StartsWith);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Highlight();
        }

        /// <summary>
        /// Recolours the whole text; the caret and selection are kept.
        /// </summary>
        public void Highlight()
        {
            if (_painting || _descriptors.Count == 0) return;
            _painting = true;
            int selStart = SelectionStart;
            int selLength = SelectionLength;
            try
            {
                string text = Text;
                StringComparison comparison = CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
                SelectAll();
                SelectionColor = ForeColor;
                foreach (Descriptor d in _descriptors)
                {
                    int pos = 0;
                    while (pos < text.Length)
                    {
                        int start = text.IndexOf(d.token, pos, comparison);
                        if (start < 0) break;
                        int end = start + d.token.Length;
                        if (d.type == DescriptorType.ToEOL)
                        {
                            int eol = text.IndexOf('\n', end);
                            end = eol < 0 ? text.Length : eol;
                        }
                        else if (d.type == DescriptorType.ToCloseToken)
                        {
                            int close = text.IndexOf(d.closeToken, end, comparison);
                            end = close < 0 ? text.Length : close + d.closeToken.Length;
                        }
                        Select(start, end - start);
                        SelectionColor = d.color;
                        pos = Math.Max(end, start + 1);
                    }
                }
            }
            finally
            {
                Select(Math.Min(selStart, TextLength), selLength);
                _painting = false;
            }
        }
    }
}
