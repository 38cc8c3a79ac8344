/*
 * Checks localisation against a container built from the same Autofac modules the console joins,
 * so each test resolves the real components and not fakes. The resource tests resolve
 * IResourceLookup and compare the English texts, the filled placeholders and the fallbacks for
 * unknown keys and groups. The language test builds its own containers with a chosen command line.
 * The menu test fills Call.Manager's action collection and checks that each action maps to a UI
 * action with title text. xUnit creates the class for each test, so every test gets a fresh
 * container, disposed after it through Dispose.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Autofac;
using Contracts;
using Contracts.Menus;
using Localisation;
using Localisation.Globalisation;
using Utilities.Configuration;
using Xunit;

namespace AttendantConsole.Tests.Localisation
{
    public class LocalisationTests : IDisposable
    {
        /// <summary>
        /// Owns every component resolved in a test; disposing it also disposes the disposable
        /// components it created.
        /// </summary>
        private readonly IContainer m_container;

        public LocalisationTests()
        {
            // As the start joins them: the module of Utilities gives the console options that the
            // localisation start-up reads, building starts Localisation (IStartable), and Call.Manager
            // gives the call menus.
            var builder = new ContainerBuilder();
            builder.RegisterModule<global::Utilities.AutofacRegistration>();
            builder.RegisterModule<global::Localisation.AutofacRegistration>();
            builder.RegisterModule<global::Call.Manager.AutofacRegistration>();
            m_container = builder.Build();
        }

        public void Dispose()
        {
            m_container.Dispose();
        }

        [Fact]
        public void ResourceLookupFindsTextByKeyAndGroup_ElseTheDefaultOrTheMissingGroup()
        {
            var lookup = m_container.Resolve<IResourceLookup>();

            // A key with no group prefix is looked up in the default group, so the bare key and
            // the "DefaultResourceGroup:" form give the same text, and ILocalisation gives it too.
            Assert.Equal("Answer", lookup.Lookup("Action_Answer"));
            Assert.Equal("Answer", lookup.Lookup("DefaultResourceGroup:Action_Answer"));
            Assert.Equal("Answer", m_container.Resolve<ILocalisation>().Lookup("Action_Answer"));
            // An unknown key gives the default passed in, or null when no default is given.
            Assert.Equal("fallback", lookup.Lookup("NoSuchKey", "fallback"));
            Assert.Null(lookup.Lookup("NoSuchKey"));
            // An unknown group wins over the fallback: the result is the missing-group marker
            // naming the group, not "fallback".
            Assert.Equal("!![OtherGroup MISSING]!!", lookup.Lookup("OtherGroup:Action_Answer", "fallback"));
            // More than one colon is rejected with ArgumentException and is not read as a group
            // and a key.
            Assert.Throws<ArgumentException>(() => lookup.Lookup("a:b:c"));
        }

        /// <summary>
        /// Gives the start the arguments a test chooses, the first being the program's name as in a
        /// real command line.
        /// </summary>
        private class CommandLine : ICommandLineAccessor
        {
            public IEnumerable<string> Arguments { get; set; }
        }

        [Fact]
        public void LanguageOption_SwitchesToAShippedLanguage_AnUnknownOneStopsTheStart()
        {
            // As the start is given "--language=...": building the container starts Localisation (IStartable).
            IContainer StartWith(string language)
            {
                var builder = new ContainerBuilder();
                builder.RegisterModule<global::Utilities.AutofacRegistration>();
                builder.RegisterModule<global::Localisation.AutofacRegistration>();
                // Registered after the modules, so Autofac uses this instance over any
                // ICommandLineAccessor they register.
                builder.RegisterInstance(new CommandLine { Arguments = new[] { "AttendantConsole.exe", "--language=" + language } }).As<ICommandLineAccessor>();
                return builder.Build();
            }

            try
            {
                using (var container = StartWith("fr"))
                {
                    // "fr" is shipped, so the start switches to it and the lookup returns the
                    // French text.
                    Assert.Equal("fr", container.Resolve<ILanguageSwitcher>().CurrentLanguage.IetfCode);
                    Assert.Equal("Répondre", container.Resolve<IResourceLookup>().Lookup("Action_Answer"));
                }
            }
            finally
            {
                // Resetting the process-wide default UI culture keeps a language switched here
                // from reaching threads of later tests.
                CultureInfo.DefaultThreadCurrentUICulture = null;
            }

            // en-GB is not shipped, so building fails while Localisation starts; ThrowsAny accepts
            // whatever exception type the start or Autofac wraps it in.
            Assert.ThrowsAny<Exception>(() => StartWith("en-GB"));
        }

        [Fact]
        public void ResourceLookupFillsThePlaceholders()
        {
            var lookup = m_container.Resolve<IResourceLookup>();

            // The count fills the template's single placeholder: 3 gives "Calls today: 3".
            Assert.Equal("Calls today: 3", lookup.Lookup("CallCountToday_Call", 3));
            // An object array fills the placeholders in order, "ann" first and "pc1" second.
            Assert.Equal("Signed in as ann on pc1", lookup.Lookup("AgentDetails_LoginInfo", new object[] { "ann", "pc1" }));
            // One looked-up text can fill another's placeholder: the button's name from a second
            // lookup goes in second place.
            Assert.Equal("Click here or the Pick up button to pick it up",
                         lookup.Lookup("NotifyParkForTemplate_ClickToPickup", "here", lookup.Lookup("NotifyParkForTemplate_PickupButton")));
            // An unknown key given arguments comes back as the key itself, unlike the null of the
            // plain lookup.
            Assert.Equal("UnknownKey", lookup.Lookup("UnknownKey", 3));
        }

        [Fact]
        public void EveryCallMenuActionHasItsUIActionWithTitleAndHotKey()
        {
            var provider = m_container.Resolve<IActionProvider>();
            var lookup = m_container.Resolve<IResourceLookup>();
            // Call.Manager's collection, as its menu builders fill it; pick-up is the menu's default.
            var menu = m_container.Resolve<IActionCollection>();
            // A no-op, as only the mapping to UI actions is checked here, not what running an
            // action does.
            Action run = () => { };
            menu.AddAnswerAction(ActionState.Enabled, "sip:ann@example.com", run, false);
            // Pick-up alone is added with this flag set, which the DefaultAction check below
            // relies on.
            menu.AddPickUpAction(ActionState.Enabled, "sip:ann@example.com", run, true);
            menu.AddDropCallAction(ActionState.Enabled, "sip:ann@example.com", run);
            menu.AddHoldCallAction(ActionState.Enabled, "sip:ann@example.com", run);
            menu.AddJoinCallAction(ActionState.Enabled, "sip:ann@example.com", run);
            menu.AddBlindTransferCallAction(ActionState.Enabled, "sip:ann@example.com", run, false);
            menu.AddSupervisedTransferCallAction(ActionState.Enabled, "sip:ann@example.com", run, false);
            menu.AddCompleteTransferCallAction(ActionState.Enabled, "sip:ann@example.com", run);
            menu.AddSwapHeldCallAction(ActionState.Enabled, "sip:ann@example.com", run);
            menu.AddDestinationCancelCallAction(ActionState.Enabled, "sip:ann@example.com", run);
            menu.AddTransferToVoicemailCallAction(ActionState.Enabled, "sip:ann@example.com", run);
            menu.AddMakeCallAction(ActionState.Enabled, "sip:ann@example.com", run);
            menu.AddSendImAction(ActionState.Enabled, "sip:ann@example.com", run);
            menu.AddNotifyMeAction(ActionState.Enabled, "sip:ann@example.com", run);
            menu.AddCancelNotifyMeAction(ActionState.Enabled, "sip:ann@example.com", run);
            menu.AddSendEmailAction(ActionState.Enabled, "sip:ann@example.com", run);
            menu.AddPresenceAvailabilityAction(ActionState.Enabled, "sip:ann@example.com", run, false);
            menu.AddParkAction(ActionState.Enabled, "sip:ann@example.com", run);
            menu.AddParkForAction(ActionState.Enabled, "sip:ann@example.com", run);

            // Each action must map to a UI action with the same id, the subtitle given, its
            // priority as an int and a title key that has text.
            foreach (IAction action in menu.Actions)
            {
                IUIAction uiAction = provider.FindAction(action);

                Assert.True(uiAction != null, action.ActionId + " has no UI action");
                Assert.Equal(action.ActionId, uiAction.ActionId);
                Assert.Equal("sip:ann@example.com", uiAction.Subtitle);
                Assert.Equal((int)action.Priority, uiAction.Priority);
                Assert.False(string.IsNullOrEmpty(lookup.Lookup(uiAction.TitleResourceId)), action.ActionId + " has no title text");
            }

            // Nineteen Add calls give nineteen distinct ids, so no two builders share an ActionId.
            Assert.Equal(19, menu.Actions.Select(a => a.ActionId).Distinct().Count());
            Assert.Equal(menu.DefaultAction, provider.FindAction(menu.Actions.Single(a => a.ActionId == ActionId.PickUp)).ActionId);
            // Answer has F2 while join has no hot key, so HotKey can be null and not every action
            // gets one.
            Assert.Equal(Key.F2, provider.FindAction(menu.Actions.Single(a => a.ActionId == ActionId.Answer)).HotKey);
            Assert.Null(provider.FindAction(menu.Actions.Single(a => a.ActionId == ActionId.JoinCall)).HotKey);
        }
    }
}
