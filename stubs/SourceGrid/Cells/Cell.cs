// Part of the SourceGrid 4 stand-in (see Grid.cs): SourceGrid.Cells.Cell, a cell's value with its editor, view and controllers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SourceGrid.Cells
{
    public class Cell
    {
        private readonly List<Controllers.ControllerBase> controllers = new List<Controllers.ControllerBase>();

        /// <summary>A cell edited as text read into the given type.</summary>
        public Cell(object value, Type type)
            : this(value, new Editors.EditorBase(type))
        {
        }

        public Cell(object value, Editors.EditorBase editor)
        {
            Value = value;
            Editor = editor;
        }

        public object Value { get; set; }

        public Editors.EditorBase Editor { get; }

        public Views.Cell View { get; set; }

        public object Tag { get; set; }

        public IEnumerable<Controllers.ControllerBase> Controllers => controllers;

        internal Grid Grid { get; set; }

        internal bool IsSelectable => !controllers.OfType<Controllers.Unselectable>().Any();

        public void AddController(Controllers.ControllerBase controller)
        {
            controllers.Add(controller);
        }
    }
}
