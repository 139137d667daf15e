/*
 * Lets the user pick a control type in a modal dialog and returns an instance of it. The
 * constructor fills a sorted list with the public, concrete, non-generic, non-Form control types
 * that have a public parameterless constructor. These come from System.Windows.Forms and from each
 * DLL in SystemComponentsInfo.ComWrappersPath that can be loaded, so that path must be set before
 * the form is built. OnFormClosing creates a fresh instance only when the chosen type differs from
 * the current control's.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.SystemComponents
{
    /// <summary>
    /// Chooses the control a control host shows: the public controls of System.Windows.Forms and of the assemblies in
    /// <see cref="SystemComponentsInfo.ComWrappersPath"/>. OK gives the chosen control in <see cref="Control"/> (the
    /// current instance when its type is kept, a new one otherwise), Ignore asks to remove the control, Cancel
    /// changes nothing.
    /// </summary>
    public class ChooseControlForm : Form
    {
        private readonly ListBox m_list = new ListBox();
        private readonly Button m_okButton = new Button();
        private readonly Button m_removeButton = new Button();
        private readonly Button m_cancelButton = new Button();
        private Control m_control;

        public ChooseControlForm()
        {
            Text = typeof(Control).Name;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(360, 400);

            m_list.Dock = DockStyle.Fill;
            // With Sorted set, items are ordered by their displayed text, which DisplayMember
            // makes the full type name, so types of one namespace group together.
            m_list.Sorted = true;
            m_list.DisplayMember = "FullName";
            // Double-clicking an item acts like OK: setting DialogResult closes the modal dialog
            // through OnFormClosing, which creates the instance.
            m_list.DoubleClick += (sender, e) => { if (m_list.SelectedItem != null) DialogResult = DialogResult.OK; };

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            m_cancelButton.Text = Strings.Cancel;
            m_cancelButton.DialogResult = DialogResult.Cancel;
            m_removeButton.Text = Strings.Delete;
            m_removeButton.DialogResult = DialogResult.Ignore;
            m_okButton.Text = Strings.Ok;
            m_okButton.DialogResult = DialogResult.OK;
            // The panel flows right to left, so Cancel, added first, sits at the right edge and OK
            // ends up leftmost.
            buttons.Controls.AddRange(new Control[] { m_cancelButton, m_removeButton, m_okButton });

            Controls.Add(m_list);
            Controls.Add(buttons);
            AcceptButton = m_okButton;
            CancelButton = m_cancelButton;

            // Listing loads every DLL in the wrapper folder into the process, on every
            // construction of the form.
            foreach (Type type in FindControlTypes())
                m_list.Items.Add(type);
        }

        /// <summary>
        /// The control: set to the current one before showing (its type is preselected), read after OK.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Control Control
        {
            get { return m_control; }
            set
            {
                m_control = value;
                // Delete returns Ignore, which only makes sense when there is a control to remove.
                m_removeButton.Enabled = value != null;
                if (value != null)
                {
                    // The current control's type may have failed the filter or come from another
                    // assembly, for example a type without a parameterless constructor, so it is
                    // added to make it selectable.
                    if (!m_list.Items.Contains(value.GetType()))
                        m_list.Items.Add(value.GetType());
                    m_list.SelectedItem = value.GetType();
                }
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only OK is post-processed; Ignore and Cancel close without touching m_control.
            if (DialogResult == DialogResult.OK)
            {
                var type = m_list.SelectedItem as Type;
                if (type == null)
                {
                    // OK with nothing selected, for instance Enter before any item is chosen,
                    // becomes Cancel, so the caller does not take the old control as a new choice.
                    DialogResult = DialogResult.Cancel;
                }
                else if (m_control == null || m_control.GetType() != type)
                {
                    // Reached only when there is no control yet or its type differs; picking the
                    // current type keeps the existing instance and its state.
                    try
                    {
                        m_control = (Control)Activator.CreateInstance(type);
                    }
                    catch (Exception ex)
                    {
                        // A control that cannot be created (e.g. its COM class is not registered) is reported and
                        // the dialog stays open.
                        Log.System.TraceData(TraceEventType.Warning, 0, ex);
                        // Activator wraps a constructor's exception in a
                        // TargetInvocationException, so the inner message is the meaningful one
                        // when present.
                        MessageBox.Show(this, (ex.InnerException ?? ex).Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        e.Cancel = true;
                    }
                }
            }
            base.OnFormClosing(e);
        }

        private static IEnumerable<Type> FindControlTypes()
        {
            var assemblies = new List<Assembly> { typeof(Control).Assembly };
            string folder = SystemComponentsInfo.ComWrappersPath;
            if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, "*.dll"))
                {
                    try
                    {
                        assemblies.Add(Assembly.LoadFrom(file));
                    }
                    catch (Exception ex)
                    {
                        // Native or broken files beside the document are not control libraries.
                        Log.System.TraceData(TraceEventType.Information, 0, ex);
                    }
                }
            }

            foreach (Assembly assembly in assemblies)
            {
                Type[] types;
                try
                {
                    // Only public types are returned; an assembly whose types cannot be resolved,
                    // such as one with a missing dependency, is logged and skipped.
                    types = assembly.GetExportedTypes();
                }
                catch (Exception ex)
                {
                    Log.System.TraceData(TraceEventType.Information, 0, ex);
                    continue;
                }
                foreach (Type type in types.Where(IsChoosable))
                    yield return type;
            }
        }

        private static bool IsChoosable(Type type)
        {
            // The parameterless-constructor test matches the Activator.CreateInstance(type) call
            // in OnFormClosing; forms are left out because a top-level Form cannot be added as a
            // child control.
            return typeof(Control).IsAssignableFrom(type) && !type.IsAbstract && !type.IsGenericTypeDefinition &&
                   !typeof(Form).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null;
        }
    }
}
