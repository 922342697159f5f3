namespace App.Data { public class NtAccountResolver {} }
