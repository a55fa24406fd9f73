using System;
using System.Drawing;
using System.Windows.Forms;
using Welvanix.DisplayLink.CentralCore;

namespace Welvanix.DisplayLink.MainApplicationBase
{
    /// <summary>
    /// Edits the incoming transition of a sequence item through a Control_TransitionPopup; the row
    /// rides along in Tag.
    /// </summary>
    public class Control_TransitionEditor : Control_PopupEditor
    {
        private Transition transition;
        private TransitionDirection transitionDirection;

        public Control_TransitionEditor(Form owner, PopupWindowHelper popupHelper)
            : base(owner, popupHelper)
        {
        }

        public Transition Transition
        {
            get { return transition; }
            // Either setter refreshes the label, so the two can be set in any order.
            set { transition = value; ShowValue(); }
        }

        public TransitionDirection TransitionDirection
        {
            get { return transitionDirection; }
            set { transitionDirection = value; ShowValue(); }
        }

        private void ShowValue()
        {
            labelValue.Text = GraphicSequence.FormatTransition(transition, transitionDirection);
        }

        protected override Form CreatePopup()
        {
            // The popup starts from the values shown; Tag carries the row.
            return new Control_TransitionPopup(PopupHelper) { Tag = Tag, Transition = transition, TransitionDirection = transitionDirection };
        }
    }

    /// <summary>A transition and, for those that move, its direction; OK accepts them.</summary>
    public class Control_TransitionPopup : Form
    {
        private readonly ComboBox comboTransition = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(70, 8), Width = 100 };
        private readonly ComboBox comboDirection = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(70, 36), Width = 100 };

        public Control_TransitionPopup(PopupWindowHelper popupHelper)
        {
            Text = "Transition";
            ClientSize = new Size(256, 66);
            // Every enum value is listed, so a new Transition or TransitionDirection member
            // appears here with no other change.
            foreach (object value in Enum.GetValues(typeof(Transition)))
                comboTransition.Items.Add(value);
            foreach (object value in Enum.GetValues(typeof(TransitionDirection)))
                comboDirection.Items.Add(value);
            // Direction applies only to moving transitions, so None and Fade disable it. Setting
            // Transition after construction fires this, so the combo starts enabled or disabled to
            // match.
            comboTransition.SelectedIndexChanged += (sender, e) =>
                comboDirection.Enabled = Transition != Transition.None && Transition != Transition.Fade;
            var ok = new Button { Text = "OK", Location = new Point(178, 7), Width = 70 };
            ok.Click += (sender, e) => popupHelper.ClosePopup();
            Controls.AddRange(new Control[]
            {
                new Label { Text = "Transition:", Location = new Point(6, 11), Width = 62 }, comboTransition,
                new Label { Text = "Direction:", Location = new Point(6, 39), Width = 62 }, comboDirection, ok
            });
            AcceptButton = ok;
        }

        public Transition Transition
        {
            // With nothing selected, reads as None.
            get { return (Transition)(comboTransition.SelectedItem ?? Transition.None); }
            set { comboTransition.SelectedItem = value; }
        }

        public TransitionDirection TransitionDirection
        {
            // With nothing selected, reads as Left; the value is returned even while the combo is
            // disabled.
            get { return (TransitionDirection)(comboDirection.SelectedItem ?? TransitionDirection.Left); }
            set { comboDirection.SelectedItem = value; }
        }
    }
}
