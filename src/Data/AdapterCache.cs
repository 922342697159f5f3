namespace App.Data { public class AdapterCache {} }
