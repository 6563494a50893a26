/*
 * Tests the tri-state check logic of CheckTreeNode on a province with two cities. Checking or
 * unchecking the parent is expected to push that value down to every child. The children's states
 * roll up into the parent, and a mix of checked and unchecked reads as null. Setting the parent to
 * null leaves its children alone. Each test builds a fresh tree through Province, so no state
 * carries from one test to the next.
 */
using TicketSelect.Common;
using Xunit;

namespace Tests.TicketSelect
{
    public class CheckTreeNodeTests
    {
        private static CheckTreeNode Province(out CheckTreeNode city1, out CheckTreeNode city2)
        {
            var province = new CheckTreeNode { text = "省", code = "110000" };
            city1 = new CheckTreeNode { text = "市1", code = "110100" };
            city2 = new CheckTreeNode { text = "市2", code = "110200" };
            // Each city goes into the province's children list and also gets the province as its
            // parent, because the tests check changes flowing both down from the parent and up
            // from the children.
            foreach (var city in new[] { city1, city2 })
            {
                province.children.Add(city);
                city.SetParent(province);
            }
            return province;
        }

        [Fact]
        public void CheckingAParentChecksAndUnchecksEveryChild()
        {
            var province = Province(out var city1, out var city2);

            province.IsChecked = true;
            Assert.True(city1.IsChecked);
            Assert.True(city2.IsChecked);

            province.IsChecked = false;
            Assert.False(city1.IsChecked);
            Assert.False(city2.IsChecked);
        }

        [Fact]
        public void ParentFollowsItsChildrenAndAMixIsIndeterminate()
        {
            var province = Province(out var city1, out var city2);

            // One of the two children is checked, so the province must read null rather than
            // false.
            city1.IsChecked = true;
            Assert.Null(province.IsChecked);

            city2.IsChecked = true;
            Assert.True(province.IsChecked);

            // Unchecking one child changes only the parent's value; its sibling city2 must stay
            // checked.
            city1.IsChecked = false;
            Assert.Null(province.IsChecked);
            Assert.True(city2.IsChecked);
        }

        [Fact]
        public void AnIndeterminateParentKeepsItsChildren()
        {
            var province = Province(out var city1, out var city2);
            city1.IsChecked = true;

            // A null value on the parent is expected to leave both children in their mixed state.
            province.IsChecked = null;

            Assert.True(city1.IsChecked);
            Assert.False(city2.IsChecked);
        }
    }
}
