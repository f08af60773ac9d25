<%@ Page Language="C#" %>
<html>
<body><h2>Unit Holdings</h2></body>
</html>
