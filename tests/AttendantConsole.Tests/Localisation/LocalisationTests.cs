using System;
using System.Linq;
using System.Windows.Input;
using Autofac;
using Contracts;
using Contracts.Menus;
using Localisation;
using Localisation.Globalisation;
using Xunit;

namespace AttendantConsole.Tests.Localisation
{
    public class LocalisationTests : IDisposable
    {
        private readonly IContainer m_container;

        public LocalisationTests()
        {
            // As the start joins them: the module of 005 gives the console options that the
            // localisation start-up reads, and building starts Localisation (IStartable).
            var builder = new ContainerBuilder();
            builder.RegisterModule<global::Utilities.AutofacRegistration>();
            builder.RegisterModule<global::Localisation.AutofacRegistration>();
            m_container = builder.Build();
        }

        public void Dispose()
        {
            m_container.Dispose();
        }

        private class MenuAction : IAction
        {
            public MenuAction(ActionId actionId) { ActionId = actionId; }
            public ActionId ActionId { get; }
            public ActionState ActionState => ActionState.Enabled;
            public string Subtitle => "sip:ann@example.com";
            public Action CallAction => () => { };
            public CallActionPriority Priority => CallActionPriority.Answer;
            public bool Equals(IAction other) => other != null && other.ActionId == ActionId;
        }

        [Fact]
        public void ResourceLookupFindsTextByKeyAndGroup_ElseTheDefaultOrTheMissingGroup()
        {
            var lookup = m_container.Resolve<IResourceLookup>();

            Assert.Equal("Answer", lookup.Lookup("Action_Answer"));
            Assert.Equal("Answer", lookup.Lookup("DefaultResourceGroup:Action_Answer"));
            Assert.Equal("Answer", m_container.Resolve<ILocalisation>().Lookup("Action_Answer"));
            Assert.Equal("fallback", lookup.Lookup("NoSuchKey", "fallback"));
            Assert.Null(lookup.Lookup("NoSuchKey"));
            Assert.Equal("!![OtherGroup MISSING]!!", lookup.Lookup("OtherGroup:Action_Answer", "fallback"));
            Assert.Throws<ArgumentException>(() => lookup.Lookup("a:b:c"));
        }

        [Fact]
        public void ResourceLookupFillsThePlaceholders()
        {
            var lookup = m_container.Resolve<IResourceLookup>();

            Assert.Equal("Calls today: 3", lookup.Lookup("CallCountToday_Call", (object)3));
            Assert.Equal("Signed in as ann on pc1", lookup.Lookup("AgentDetails_LoginInfo", new object[] { "ann", "pc1" }));
            Assert.Equal("Click here or the Pick up button to pick it up",
                         lookup.Lookup("NotifyParkForTemplate_ClickToPickup", "here", lookup.Lookup("NotifyParkForTemplate_PickupButton")));
            Assert.Equal("UnknownKey", lookup.Lookup("UnknownKey", (object)3));
        }

        [Fact]
        public void EveryCallMenuActionHasItsUIActionWithTitleAndHotKey()
        {
            var provider = m_container.Resolve<IActionProvider>();
            var lookup = m_container.Resolve<IResourceLookup>();

            // 002's ActionCollection adds every ActionId to some call menu.
            foreach (ActionId id in Enum.GetValues(typeof(ActionId)).Cast<ActionId>())
            {
                IUIAction uiAction = provider.FindAction(new MenuAction(id));

                Assert.True(uiAction != null, id + " has no UI action");
                Assert.Equal(id, uiAction.ActionId);
                Assert.Equal("sip:ann@example.com", uiAction.Subtitle);
                Assert.Equal((int)CallActionPriority.Answer, uiAction.Priority);
                Assert.False(string.IsNullOrEmpty(lookup.Lookup(uiAction.TitleResourceId)), id + " has no title text");
            }

            Assert.Equal(Key.F2, provider.FindAction(new MenuAction(ActionId.Answer)).HotKey);
            Assert.Null(provider.FindAction(new MenuAction(ActionId.JoinCall)).HotKey);
        }
    }
}
