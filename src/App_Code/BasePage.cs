using System.Web.UI;

// The base of the site's pages
public class BasePage : Page
{
}
