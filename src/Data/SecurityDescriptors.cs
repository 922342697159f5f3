namespace App.Data { public class SecurityDescriptors { public class AccessEntry {} } public class NameResolver {} }
