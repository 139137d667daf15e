/*
 * Verification trouble tied to one graphic primitive on a mnemoscheme presentation. Each instance
 * subscribes to the Unregistered event of the presentation's owner and removes itself from its
 * owner's trouble list when that object is unregistered; Dispose unsubscribes. Create builds a
 * trouble only when both context objects have the expected types. The corrective action opens the
 * presentation's view, selects the primitive, shows the property window and focuses the related
 * script.
 */
using System;
using System.Collections.Generic;
using Ralvatix.GraphicEngine;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Settings;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Scripting.BrowseScripts;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.SCADA.Core.VerificationServices
{
    public class PrimitiveTrouble : Trouble
    {
        private readonly MnemoSchemePresentation m_mnemoOwner;
        private readonly Primitive m_primitive;

        public MnemoSchemePresentation MnemoSchemePresOwner
        {
            get { return m_mnemoOwner; }
        }

        public Primitive PrimitiveOwner
        {
            get { return m_primitive; }
        }

        /// <summary>
        /// Delegates to the overload with details, passing String.Empty, so this trouble carries no
        /// details text.
        /// </summary>
        public PrimitiveTrouble(String name, String description, MnemoSchemePresentation mnemo, Primitive prim)
            : this(name, description, String.Empty, mnemo, prim)
        {
        }

        /// <summary>
        /// The presentation and its Owner must be non-null, because the subscription dereferences
        /// both; iswarning is passed on to the base.
        /// </summary>
        public PrimitiveTrouble(String name, String description, String details, bool iswarning, MnemoSchemePresentation mnemo,
            Primitive prim)
            : base(name, description, details, iswarning)
        {
            m_mnemoOwner = mnemo;
            m_primitive = prim;

            m_mnemoOwner.Owner.Unregistered += OnMnemoOwner_Unregistered;
        }

        public PrimitiveTrouble(String name, String description, String details, MnemoSchemePresentation mnemo, Primitive prim)
            : base(name, description, details)
        {
            m_mnemoOwner = mnemo;
            m_primitive = prim;

            m_mnemoOwner.Owner.Unregistered += OnMnemoOwner_Unregistered;
        }

        /// <summary>
        /// Unsubscribes only while both the presentation and its owner exist, so disposing after
        /// the owner link was cleared does not throw.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (m_mnemoOwner != null && m_mnemoOwner.Owner != null)
            {
                m_mnemoOwner.Owner.Unregistered -= OnMnemoOwner_Unregistered;
            }
        }

        /// <summary>
        /// Создает PrimitiveTrouble в контексте примитива.
        /// </summary>
        /// <param name="name">Имя.</param>
        /// <param name="description">Описание.</param>
        /// <param name="details">Подробные детали.</param>
        /// <param name="viewOwner">Владелец представления.</param>
        /// <param name="errorObj">Элемент с ошибкой.</param>
        /// <returns>Результат.</returns>
        public static PrimitiveTrouble Create(string name, string description, string details, object viewOwner, object errorObj)
        {
            // Returns null instead of throwing when viewOwner is not a MnemoSchemePresentation or
            // errorObj is not a Primitive.
            var view = viewOwner as MnemoSchemePresentation;
            var prim = errorObj as Primitive;
            if (view != null && prim != null)
            {
                return new PrimitiveTrouble(name, description, details, view, prim);
            }
            return null;
        }

        /// <summary>
        /// Здесь требуются исправления.
        /// </summary>
        public override bool IsHasFix
        {
            get { return true; }
        }

        /// <summary>
        /// Производит исправление.
        /// </summary>
        public override void Fix()
        {
            // Steps run in order: open the presentation with its view controller's default verb,
            // select the primitive with SelectModes.Reset on the design host (skipped when the
            // host is not a HostOnControlDesign), show the property window, then pass the
            // primitive and Details to ShowTroubleScript to focus the script.
            if (MnemoSchemePresOwner != null && PrimitiveOwner != null)
            {
                using (var viewController = ViewController.GetViewController(MnemoSchemePresOwner))
                {
                    if (viewController != null)
                    {
                        viewController.DoVerb(viewController.DefaultVerb);
                    }
                }
                var hostOnControlDesign = MnemoSchemePresOwner.Mnemoscheme.Host as HostOnControlDesign;
                if (hostOnControlDesign != null)
                {
                    hostOnControlDesign.Select(PrimitiveOwner, SelectModes.Reset);
                }
                Shell.Instance.PropertyWindow.ShowWindow(true);
                ShowTroubleScript.SetActiveFocusTroubleScriptPrimitive(PrimitiveOwner, Details);
            }
        }

        /// <summary>
        /// Drops this trouble from the owning collection once the presentation's owner is
        /// unregistered, so the list keeps no troubles for objects that are gone.
        /// </summary>
        private void OnMnemoOwner_Unregistered(Object sender, EventArgs e)
        {
            Owner.Troubles.Remove(this);
        }
    }
}
