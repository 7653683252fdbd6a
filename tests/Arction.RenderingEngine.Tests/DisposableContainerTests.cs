using Xunit;

namespace Arction.RenderingEngine.Tests
{
    public class DisposableContainerTests
    {
        class Item : DisposableItem { }

        [Fact]
        public void FreeItems_KeepingAReferencedItem_LeavesItsSlotToIt()
        {
            var container = new DisposableContainer<Item>();
            var kept = new Item();
            int id = container.AddItem(kept);
            container.AddRef(id);

            container.FreeItems();
            int newId = container.AddItem(new Item());

            Assert.NotEqual(id, newId);
            Assert.Same(kept, container.GetItem(id));
        }
    }
}
